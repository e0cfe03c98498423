using System.IO;

/// <summary>
/// The host's answer to a player's InitMessage: which spawn point that player starts at. The
/// first byte is msg_id.
/// </summary>
public class SpawnPointMessage
{
	public int msg_id;
	public int spawn;

	public byte[] Serialize ()
	{
		MemoryStream ms = new MemoryStream ();
		BinaryWriter w = new BinaryWriter (ms);
		w.Write ((byte)msg_id);
		w.Write (spawn);
		return ms.ToArray ();
	}

	public static SpawnPointMessage Deserialize (byte[] b)
	{
		BinaryReader r = new BinaryReader (new MemoryStream (b));
		SpawnPointMessage m = new SpawnPointMessage ();
		m.msg_id = r.ReadByte ();
		m.spawn = r.ReadInt32 ();
		return m;
	}
}
