using System.IO;

/// <summary>
/// Sent by each player once ready: the host flag, the map (host only, else -1) and the car.
/// The first byte is msg_id.
/// </summary>
public class InitMessage
{
	public int msg_id;
	public int from_host;
	public int map_id;
	public int veh_cat;
	public int veh_id;
	public string plate_text;

	public byte[] Serialize ()
	{
		MemoryStream ms = new MemoryStream ();
		BinaryWriter w = new BinaryWriter (ms);
		w.Write ((byte)msg_id);
		w.Write ((byte)from_host);
		w.Write (map_id);
		w.Write (veh_cat);
		w.Write (veh_id);
		w.Write (plate_text ?? string.Empty);
		return ms.ToArray ();
	}

	public static InitMessage Deserialize (byte[] b)
	{
		BinaryReader r = new BinaryReader (new MemoryStream (b));
		InitMessage m = new InitMessage ();
		m.msg_id = r.ReadByte ();
		m.from_host = r.ReadByte ();
		m.map_id = r.ReadInt32 ();
		m.veh_cat = r.ReadInt32 ();
		m.veh_id = r.ReadInt32 ();
		m.plate_text = r.ReadString ();
		return m;
	}
}
