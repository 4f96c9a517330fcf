// Stand-in for the Photon client library's public types (ExitGames.Client.Photon): the listener
// interface, the enums and the response/event classes MotoClientPeer uses. PhotonPeer.cs holds the peer.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public enum ConnectionProtocol { Udp, Tcp }

    public enum StatusCode { Connect, Disconnect, EncryptionEstablished, EncryptionFailedToEstablish }

    public enum PeerStateValue { Disconnected, Connecting, Connected, Disconnecting }

    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }
}
