// Stand-in for the Photon wire protocol: a small TCP framing of our own, shared by PhotonPeer and the
// GameServer stand-in. A frame is an int32 length (little endian), a kind byte and the payload.
// Values: null, byte, bool, int, string, byte[], Dictionary<byte,object>, Dictionary<byte,object>[].
// Encryption: ECDH P-256 key exchange, SHA-256 of the shared secret as an AES-256-GCM key.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ExitGames.Client.Photon
{
    public static class WireProtocol
    {
        // Frame kinds. Hello (client → server, first frame): the app name in UTF-8; the server echoes it when it
        // serves that app, and only then is the peer connected. KeyExchange: a public key
        // (SubjectPublicKeyInfo), client first, the server answers with its own. Operation: code byte + parameters
        // (requests and responses alike). SecureOperation: the same, encrypted (nonce 12, tag 16, ciphertext).
        public const byte Hello = 1, KeyExchange = 2, Operation = 3, SecureOperation = 4;
        public const int MaxFrame = 1 << 20;
        const int MaxDepth = 8;

        public static void WriteFrame(Stream stream, byte kind, byte[] payload)
        {
            byte[] frame = new byte[5 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length + 1);
            frame[4] = kind;
            payload.CopyTo(frame, 5);
            // Several threads may write to one stream: a frame goes out whole.
            lock (stream) { stream.Write(frame); stream.Flush(); }
        }

        public static byte[] ReadFrame(Stream stream, out byte kind)
        {
            byte[] head = new byte[5];
            stream.ReadExactly(head);
            int length = BinaryPrimitives.ReadInt32LittleEndian(head);
            if (length < 1 || length > MaxFrame) throw new InvalidDataException("bad frame length " + length);
            kind = head[4];
            byte[] payload = new byte[length - 1];
            stream.ReadExactly(payload);
            return payload;
        }

        // Sends code + parameters, encrypted when key is not null.
        public static void WriteOperation(Stream stream, byte[] key, byte code, Dictionary<byte, object> parameters)
        {
            var buffer = new MemoryStream();
            var w = new BinaryWriter(buffer, Encoding.UTF8);
            w.Write(code);
            WriteValue(w, parameters);
            byte[] plain = buffer.ToArray();
            if (key == null) WriteFrame(stream, Operation, plain);
            else WriteFrame(stream, SecureOperation, Encrypt(key, plain));
        }

        // Reads an Operation or SecureOperation frame's payload; the parameters are never null.
        public static Dictionary<byte, object> ReadOperation(byte kind, byte[] payload, byte[] key, out byte code)
        {
            if (kind == SecureOperation)
            {
                if (key == null) throw new InvalidDataException("encrypted operation before key exchange");
                payload = Decrypt(key, payload);
            }
            else if (kind != Operation) throw new InvalidDataException("unexpected frame kind " + kind);
            var r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
            code = r.ReadByte();
            object value = ReadValue(r, 0);
            if (value != null && !(value is Dictionary<byte, object>)) throw new InvalidDataException("parameters are not a dictionary");
            return (Dictionary<byte, object>)value ?? new Dictionary<byte, object>();
        }

        static void WriteValue(BinaryWriter w, object value)
        {
            switch (value)
            {
                case null: w.Write((byte)0); break;
                case byte b: w.Write((byte)1); w.Write(b); break;
                case bool v: w.Write((byte)2); w.Write(v); break;
                case int i: w.Write((byte)3); w.Write(i); break;
                case string s: w.Write((byte)4); w.Write(s); break;
                case byte[] a: w.Write((byte)5); w.Write(a.Length); w.Write(a); break;
                case Dictionary<byte, object> d:
                    w.Write((byte)6); w.Write(d.Count);
                    foreach (var pair in d) { w.Write(pair.Key); WriteValue(w, pair.Value); }
                    break;
                case Dictionary<byte, object>[] rows:
                    w.Write((byte)7); w.Write(rows.Length);
                    foreach (var row in rows) WriteValue(w, row);
                    break;
                default: throw new ArgumentException("WireProtocol cannot send a " + value.GetType());
            }
        }

        static object ReadValue(BinaryReader r, int depth)
        {
            if (depth > MaxDepth) throw new InvalidDataException("values nested too deep");
            byte type = r.ReadByte();
            switch (type)
            {
                case 0: return null;
                case 1: return r.ReadByte();
                case 2: return r.ReadBoolean();
                case 3: return r.ReadInt32();
                case 4: return r.ReadString();
                case 5: return r.ReadBytes(Count(r));
                case 6:
                    {
                        int n = Count(r);
                        var d = new Dictionary<byte, object>();
                        for (int i = 0; i < n; i++) { byte key = r.ReadByte(); d[key] = ReadValue(r, depth + 1); }
                        return d;
                    }
                case 7:
                    {
                        var rows = new Dictionary<byte, object>[Count(r)];
                        for (int i = 0; i < rows.Length; i++)
                        {
                            object row = ReadValue(r, depth + 1);
                            if (row != null && !(row is Dictionary<byte, object>)) throw new InvalidDataException("row is not a dictionary");
                            rows[i] = (Dictionary<byte, object>)row;
                        }
                        return rows;
                    }
                default: throw new InvalidDataException("unknown value type " + type);
            }
        }

        // A count can never exceed the bytes left, so a bad frame cannot make a huge allocation.
        static int Count(BinaryReader r)
        {
            int n = r.ReadInt32();
            if (n < 0 || n > r.BaseStream.Length - r.BaseStream.Position) throw new InvalidDataException("bad count " + n);
            return n;
        }

        public static ECDiffieHellman NewKeyPair() => ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);

        public static byte[] PublicKey(ECDiffieHellman mine) => mine.PublicKey.ExportSubjectPublicKeyInfo();

        public static byte[] DeriveKey(ECDiffieHellman mine, byte[] otherPublicKey)
        {
            using var other = ECDiffieHellman.Create();
            other.ImportSubjectPublicKeyInfo(otherPublicKey, out _);
            return mine.DeriveKeyFromHash(other.PublicKey, HashAlgorithmName.SHA256);
        }

        public static byte[] Encrypt(byte[] key, byte[] plain)
        {
            byte[] data = new byte[28 + plain.Length];
            RandomNumberGenerator.Fill(data.AsSpan(0, 12));
            using var aes = new AesGcm(key, 16);
            aes.Encrypt(data.AsSpan(0, 12), plain, data.AsSpan(28), data.AsSpan(12, 16));
            return data;
        }

        public static byte[] Decrypt(byte[] key, byte[] data)
        {
            if (data.Length < 28) throw new CryptographicException("encrypted frame too short");
            byte[] plain = new byte[data.Length - 28];
            using var aes = new AesGcm(key, 16);
            aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), plain);
            return plain;
        }
    }
}
