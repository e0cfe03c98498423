// Stand-in for the Prime31 Google Play Games real-time multiplayer: a room that holds the local
// player; the host's "peer" commands play the remote players, and sent messages are printed.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public enum GPGRoomUpdateStatus { STATUS_OK }

    public class GPGRoom
    {
        public string roomId;
        public override string ToString() { return roomId; }
    }

    public class GPGMultiplayerParticipant
    {
        public string participantId, displayName;
    }

    public class GPGRealTimeRoom
    {
        public enum RealTimeRoomBehavior { BEHAVIOR_DEFAULT }
    }

    public static class GPGMultiplayerManager
    {
        public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomCreatedEvent, onRoomConnectedEvent;
        public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
        public static event Action<bool> onWaitingRoomCompletedEvent, onInvitePlayersCompletedEvent;
        public static event Action onConnectedToRoomEvent;
        public static event Action<string> onP2PConnectedEvent, onPeerJoinedEvent, onPeerConnectedEvent, onPeerDisconnectedEvent;

        internal static void RoomCreated(GPGRoom room) { onRoomCreatedEvent?.Invoke(room, GPGRoomUpdateStatus.STATUS_OK); onConnectedToRoomEvent?.Invoke(); }
        internal static void PeerJoined(string id) { onPeerJoinedEvent?.Invoke(id); }
        /// <summary>
        /// Each connecting peer raises the room-connected event again; the real service raises it
        /// once the whole room is connected.
        /// </summary>
        internal static void PeerConnected(string id) { onP2PConnectedEvent?.Invoke(id); onPeerConnectedEvent?.Invoke(id); onRoomConnectedEvent?.Invoke(GPGMultiplayer.room, GPGRoomUpdateStatus.STATUS_OK); }
        internal static void Message(string id, byte[] b) { onRealTimeMessageReceivedEvent?.Invoke(id, b); }
        internal static void PeerLeft(string id) { onPeerDisconnectedEvent?.Invoke(id); }
    }

    public static class GPGMultiplayer
    {
        public const string local_id = "p_0";
        internal static GPGRoom room;
        static List<GPGMultiplayerParticipant> participants = new List<GPGMultiplayerParticipant>();
        static int rooms;

        static void Open(string how)
        {
            room = new GPGRoom { roomId = "room_" + (++rooms) };
            participants.Clear();
            participants.Add(new GPGMultiplayerParticipant { participantId = local_id, displayName = "player_0" });
            Console.WriteLine("[multiplayer] " + how + ": " + room.roomId);
            GPGMultiplayerManager.RoomCreated(room);
        }

        /// <summary>
        /// Opens a room at once holding only the local player; the real selector waits for the user
        /// to pick and invite players.
        /// </summary>
        public static void showPlayerSelector(int minPlayers, int maxPlayers, int variant) { Open("player selector, room created"); }
        public static void startQuickMatch(int minPlayers, int maxPlayers, long exclusiveBitmask, GPGRealTimeRoom.RealTimeRoomBehavior behavior) { Open("quick match, room joined"); }
        public static void showInvitationInbox() { Open("invitation inbox, invitation accepted"); }
        public static string getCurrentPlayerParticipantId() { return local_id; }
        /// <summary>
        /// includeSelf is ignored: the local player is always listed, where the real call leaves it
        /// out when includeSelf is false.
        /// </summary>
        public static List<GPGMultiplayerParticipant> getParticipants(bool includeSelf) { return new List<GPGMultiplayerParticipant>(participants); }

        /// <summary>
        /// Nothing reaches any peer here; the message is only printed.
        /// </summary>
        public static void sendReliableRealtimeMessageToAll(byte[] b) { Console.WriteLine("[multiplayer] sent message " + b[0] + " (" + b.Length + " bytes) to all"); }
        public static void sendReliableRealtimeMessage(string id, byte[] b) { Console.WriteLine("[multiplayer] sent message " + b[0] + " (" + b.Length + " bytes) to " + id); }

        public static void leaveRoom()
        {
            if (room != null) Console.WriteLine("[multiplayer] left " + room.roomId);
            room = null;
            participants.Clear();
        }

        // The host's "peer" commands: what a remote player's copy of the game does.
        public static bool PeerJoins(string id)
        {
            if (room == null) return false;
            participants.Add(new GPGMultiplayerParticipant { participantId = id, displayName = id });
            GPGMultiplayerManager.PeerJoined(id);
            return true;
        }

        public static bool PeerConnects(string id) { if (!participants.Exists(p => p.participantId == id)) return false; GPGMultiplayerManager.PeerConnected(id); return true; }
        public static bool PeerSends(string id, byte[] b) { if (!participants.Exists(p => p.participantId == id)) return false; GPGMultiplayerManager.Message(id, b); return true; }

        public static bool PeerLeaves(string id)
        {
            if (participants.RemoveAll(p => p.participantId == id) == 0) return false;
            GPGMultiplayerManager.PeerLeft(id);
            return true;
        }
    }
}
