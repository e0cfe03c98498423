/*
 * Runs the multiplayer lobby on Play Games real-time rooms through the Prime31 plugin, and hands
 * the session to gameplay once every player is ready. While enabled it listens to room events:
 * peers that connect are shown as UI_MenuPlayer entries, and IAmReady broadcasts this player's
 * InitMessage with vehicle, plate and, from the host, the map. The host answers each InitMessage
 * with a SpawnPointMessage that numbers spawn slots in arrival order. LateUpdate checks every two
 * seconds whether every listed entry is ready, then builds a persistent MP_Players object and
 * starts the game: at once on the host, and on clients after their spawn point arrives. DayNight
 * and WeatherChange keep the chosen conditions in Level and highlight the buttons.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

/// <summary>
/// MainMenu_Buttons reaches this component through mainMenu.multiplayer_gpgs to call IAmReady,
/// DayNight and WeatherChange.
/// </summary>
public class MainMenu_GPGS : MonoBehaviour
{
    /// <summary>
    /// Message type codes. The receive handler dispatches on the first payload byte, so each
    /// serialized message must start with its msg_id.
    /// </summary>
    public const int msg_init = 50;
    public const int msg_spawnpoint = 51;

    public MainMenu mainMenu;

    bool send_to_all_init_msg;
    bool load_gameplay;
    bool invited_players;

    public GameObject btn_ready;
    /// <summary>
    /// Set by IAmReady; it turns on the polling in LateUpdate and keeps the ready button hidden
    /// when more peers connect.
    /// </summary>
    bool i_am_ready;

    private int day_night;
    private int weather;

    /// <summary>
    /// Tint for the selected condition button; the other buttons in the same group are set to
    /// white.
    /// </summary>
    public Color selected_color;
    public UIButton weather_day;
    public UIButton weather_night;
    public UIButton weather_clear;
    public UIButton weather_rain;
    public UIButton weather_snow;
    public UIButton weather_fog;

    public UIGrid players_grid_parent;
    public GameObject waiting_for_players;

    /// <summary>
    /// Next spawn slot the host gives out, starting at 1: the first client to report ready gets 1,
    /// the next gets 2.
    /// </summary>
    int players_spawn_count = 1;

    Texture2D my_profile_pic;
    byte[] my_profile_pic_encoded;

    /// <summary>
    /// One entry per participant shown in the lobby, matched to room participants by p_id.
    /// </summary>
    List<UI_MenuPlayer> ui_players;
    /// <summary>
    /// spawnpos_received is set when the host's spawn slot arrives, and everyone_ready when the
    /// poll finds all entries ready; clients start only when both are true.
    /// </summary>
    bool spawnpos_received;
    bool everyone_ready;
    /// <summary>
    /// Time of the last ready poll. It starts at 0, so the first poll runs once more than 2 seconds
    /// of play have passed.
    /// </summary>
    float last_update_ready;

    void Start()
    {
        ui_players = new List<UI_MenuPlayer>();
        // The ready button stays hidden until onPeerConnectedEvent shows it.
        btn_ready.SetActive(false);
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable from the same list, so a disabled menu
        // gets no room events; a new event needs a line in both places.
        GPGMultiplayerManager.onRoomCreatedEvent += onRoomCreatedEvent;
        GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
        GPGMultiplayerManager.onWaitingRoomCompletedEvent += onWaitingRoomCompletedEvent;
        GPGMultiplayerManager.onRoomConnectedEvent += onRoomConnectedEvent;
        GPGMultiplayerManager.onInvitePlayersCompletedEvent += onInvitePlayersCompletedEvent;
        GPGMultiplayerManager.onConnectedToRoomEvent += onConnectedToRoomEvent;
        GPGMultiplayerManager.onP2PConnectedEvent += onP2PConnectedEvent;
        GPGMultiplayerManager.onPeerJoinedEvent += onPeerJoinedEvent;
        GPGMultiplayerManager.onPeerConnectedEvent += onPeerConnectedEvent;
        GPGMultiplayerManager.onPeerDisconnectedEvent += onPeerDisconnectedEvent;
    }


    void OnDisable()
    {
        GPGMultiplayerManager.onRoomCreatedEvent -= onRoomCreatedEvent;
        GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
        GPGMultiplayerManager.onWaitingRoomCompletedEvent -= onWaitingRoomCompletedEvent;
        GPGMultiplayerManager.onRoomConnectedEvent -= onRoomConnectedEvent;
        GPGMultiplayerManager.onInvitePlayersCompletedEvent -= onInvitePlayersCompletedEvent;
        GPGMultiplayerManager.onConnectedToRoomEvent -= onConnectedToRoomEvent;
        GPGMultiplayerManager.onP2PConnectedEvent -= onP2PConnectedEvent;
        GPGMultiplayerManager.onPeerJoinedEvent -= onPeerJoinedEvent;
        GPGMultiplayerManager.onPeerConnectedEvent -= onPeerConnectedEvent;
        GPGMultiplayerManager.onPeerDisconnectedEvent -= onPeerDisconnectedEvent;
    }


    public void IAmReady()
    { 
        InitMessage msg = new InitMessage();
        msg.msg_id = msg_init;
        // Only the host sends a real map index; clients send -1, which the receiver's map_id >= 0
        // check ignores.
        msg.from_host = Level.host;
        if (Level.host == 1)
        {
            msg.map_id = Level.map;
        }
        else
        {
            msg.map_id = -1;
        }
        msg.veh_cat = Level.GetCategory();
        msg.veh_id = Level.GetVehicle();
        msg.plate_text = Level.GetLicensePlateText();
        byte[] b = msg.Serialize();
		// Sent reliably to everyone in the room; the local entry is marked ready directly below
		// rather than through a message.
		GPGMultiplayer.sendReliableRealtimeMessageToAll(b);
        i_am_ready = true;
        for (int i = 0; i < ui_players.Count; i++)
        { 
            if (ui_players[i].p_id == GPGMultiplayer.getCurrentPlayerParticipantId())
            {
                ui_players[i].Ready();
            }
        }
        btn_ready.SetActive(false);
    }

    public void ClearPlayersList()
    {
        // Destroys the lobby entries and clears the ready state so the next room starts empty.
        for (int i = 0; i < ui_players.Count; i++)
        {
            Destroy(ui_players[i].gameObject);
        }

        ui_players.Clear();
        i_am_ready = false;
        
    }

    void LateUpdate()
    {
        if (i_am_ready)
        {
            // Polls at most every 2 seconds. With an empty list the count is 0 of 0, so the
            // all-ready check also passes.
            if (Time.time - last_update_ready > 2f)
            {


                int nr_of_ready = 0;
                for (int i = 0; i < ui_players.Count; i++)
                {
                    if (ui_players[i].isReady)
                    {
                        nr_of_ready++;
                    }
                }
                if (nr_of_ready == ui_players.Count)
                {
                    everyone_ready = true;

                    //create playrs game object
                    GameObject players_go = new GameObject("MP_Players");
                    // A UIPlayer is added for each remote entry, skipping the local one, with the
                    // name, vehicle and plate taken from that player's InitMessage.
                    for (int i = 0; i < ui_players.Count; i++)
                    {
                        if (ui_players[i].p_id != GPGMultiplayer.getCurrentPlayerParticipantId())
                        {
                            UIPlayer newPlayer = players_go.AddComponent<UIPlayer>();
                            newPlayer.Setup(ui_players[i].p_id, ui_players[i].val_name.text, ui_players[i].veh_cat, ui_players[i].veh_id, ui_players[i].plate_text);
                        }
                    }
                    // DontDestroyOnLoad keeps this object when a new scene loads.
                    DontDestroyOnLoad(players_go);


                    // The host starts right away; clients start through the check below once their
                    // spawn point has also arrived. Clearing i_am_ready stops further polls.
                    if (Level.host == 1)
                    {
                        mainMenu.StartGame();
                    }

                    i_am_ready = false;
                }
                last_update_ready = Time.time;
            }
        }
        if (spawnpos_received && everyone_ready)
        {
            // everyone_ready is cleared so that StartGame runs only once.
            mainMenu.StartGame();
            everyone_ready = false;
        }
    }



    void onRoomCreatedEvent(GPGRoom room, GPGRoomUpdateStatus statusCode)
    {
        Debug.Log("onRoomCreatedEvent. room: " + room + ", statusCode: " + statusCode);
        // Only the host opens the lobby panel here; clients open it in onPeerJoinedEvent.
        if (Level.host == 1)
        {
            // show panel
            mainMenu.SetPanel(12);
            waiting_for_players.SetActive(true);
        }

    }

    void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] bytes)
    {
        // Null or empty payloads are dropped before bytes[0] is read.
        if (bytes == null || bytes.Length == 0)
        {
            return;
        }
        if (bytes[0] == msg_init)
        {
            InitMessage im = InitMessage.Deserialize(bytes);
            Debug.Log("Received message id: " + im.msg_id);
            // The map is taken only from a host message with a non-negative index.
            if (im.from_host == 1 && im.map_id >= 0)
            {
                Level.map = im.map_id;
            }
            for (int i = 0; i < ui_players.Count; i++)
            {
                if (ui_players[i].p_id == senderParticipantId)
                {
                    if (Level.host == 1)
                    {
                        // Post-increment: this sender gets the current count and the counter moves
                        // on, so senders get 1, then 2, and so on.
                        ui_players[i].spawn_pos = players_spawn_count++;
                        SpawnPointMessage spm = new SpawnPointMessage();
                        spm.msg_id = msg_spawnpoint;
                        spm.spawn = ui_players[i].spawn_pos;
                        byte[] sb = spm.Serialize();
                        // Sent only to this sender, not to the whole room.
                        GPGMultiplayer.sendReliableRealtimeMessage(senderParticipantId, sb);
                    }

                    if (im.from_host == 1)
                    {
                        ui_players[i].Host();
                    }
                    ui_players[i].veh_cat = im.veh_cat;
                    ui_players[i].veh_id = im.veh_id;
                    ui_players[i].plate_text = im.plate_text;
                    // Stores the sender's vehicle choice for the MP_Players setup and marks the
                    // entry ready for the poll.
                    ui_players[i].Ready();
                }
            }
        }
        else if (bytes[0] == msg_spawnpoint)
        {
            SpawnPointMessage spm = SpawnPointMessage.Deserialize(bytes);
            // Saved in Level and flagged so that LateUpdate can start the game once everyone is
            // ready.
            Level.mp_spawnpos = spm.spawn;
            spawnpos_received = true;

        }
       
    }

    void onWaitingRoomCompletedEvent(bool didSucceed)
    {
        Debug.Log("onWaitingRoomCompletedEvent. didSucceed: " + didSucceed);

     
    }

    void onRoomConnectedEvent(GPGRoom room, GPGRoomUpdateStatus statusCode)
    {
        Debug.Log("onRoomConnectedEvent. room: " + room + ", statusCode: " + statusCode);
    }

    void onInvitePlayersCompletedEvent(bool didSucceed)
    {
        Debug.Log("onInvitePlayersCompletedEvent. didSucceed: " + didSucceed);
    }


    void onConnectedToRoomEvent()
    {
        Debug.Log("onConnectedToRoomEvent");
    }


    void onP2PConnectedEvent(string participantId)
    {
        Debug.Log("onP2PConnectedEvent: " + participantId);
    }


    void onPeerJoinedEvent(string participantId)
    {
        Debug.Log("onPeerJoinedEvent: " + participantId);
        //show panel
        if (Level.host == 0)
        {
            mainMenu.SetPanel(12);
        }
    }


    void onPeerConnectedEvent(string participantId)
    {
        Debug.Log("onPeerConnectedEvent: " + participantId);

        // Once a peer connects, the waiting indicator is hidden and the whole participant list is
        // read again.
        waiting_for_players.SetActive(false);

        List<GPGMultiplayerParticipant> list = GPGMultiplayer.getParticipants(false);
        for (int i = 0; i < list.Count; i++)
        {
            // AddUIPlayer skips ids already shown, so repeating this on each connect adds only
            // newcomers.
            AddUIPlayer(list[i].participantId, list[i].displayName); 
        }
        if (!i_am_ready)
        {
             btn_ready.SetActive(true);
        }

    }

    void onPeerDisconnectedEvent(string participantId)
    {
        // Removes and destroys the entry whose p_id matches the departing participant.
        for (int i = 0; i < ui_players.Count; i++)
        {
            if (ui_players[i].p_id == participantId)
            {
                GameObject go = ui_players[i].gameObject;
                ui_players.Remove(ui_players[i]);
                Destroy(go);
            }
        }
    }

    public void AddUIPlayer(string m_id, string m_name)
    {
        if (!AlreadyAdded(m_id))
        {
            // Entries are built from the "player" prefab loaded from Resources, parented under the
            // grid, with scale reset to 1.
            GameObject go = (GameObject)Instantiate(Resources.Load("player"), Vector3.zero, Quaternion.identity);

            players_grid_parent.AddChild(go.transform, true);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            ui_players.Add(go.GetComponent<UI_MenuPlayer>());

            ui_players[ui_players.Count - 1].Setup(m_id, m_name);
            // For the local player only: the profile picture is applied if loaded, and the host
            // badge is set when this device hosts.
            if (ui_players[ui_players.Count - 1].p_id == GPGMultiplayer.getCurrentPlayerParticipantId())
            {
                if (Level.profilepic_loaded == 1)
                {
                    ui_players[ui_players.Count - 1].pic.mainTexture = my_profile_pic;
                }
                if (Level.host == 1)
                {
                    ui_players[ui_players.Count - 1].Host();
                }
            }
           
        }
    }

    bool AlreadyAdded(string id)
    {
        // Linear scan that returns true if any entry has this id.
        bool b = false;
        for (int i = 0; i < ui_players.Count; i++)
        {
            if (ui_players[i].p_id == id) 
            {
                b = true;
            }
        }
        return b;
    }

    /// <summary>
    /// Coroutine that loads an image file from a local path, resizes it to 50 by 50, keeps the
    /// texture and its PNG bytes, and sets Level.profilepic_loaded so that AddUIPlayer applies it.
    /// </summary>
    IEnumerator GetImage(string path)
    {
        // Start a download of the given URL
        WWW myW = new WWW("file://" + path);
        // Wait for download to complete
        yield return myW;
        myW.texture.Resize(50, 50);
        my_profile_pic = myW.texture;
        my_profile_pic_encoded = my_profile_pic.EncodeToPNG();
        Level.profilepic_loaded = 1;
    }

    public void DayNight(int x)
    {
        // 0 selects day and stores 12 as the multiplayer time value; any other value selects night
        // and stores 1.
        if (x == 0) //day
        {
            weather_day.defaultColor = selected_color;
            weather_night.defaultColor = Color.white;
            day_night = 0;
            Level.multiplayer_day_night_time = 12;
        }
        else //night
        {
            weather_day.defaultColor = Color.white;
            weather_night.defaultColor = selected_color;
            day_night = 1;
            Level.multiplayer_day_night_time = 1;
        }
    
    }
    
    public void WeatherChange(int x)
    {
        // Codes 0 to 3 map to Sunny, Rainy, Snowy and Foggy and highlight the matching button; any
        // other value changes nothing.
        if (x == 0)
        {
            weather_clear.defaultColor = selected_color;
            weather_rain.defaultColor = Color.white;
            weather_snow.defaultColor = Color.white;
            weather_fog.defaultColor = Color.white;
            weather = 0;
            Level.multiplayer_weather = MapLevel.WeatherType.Sunny;
        }
        else if (x == 1)
        {
            weather_clear.defaultColor = Color.white;
            weather_rain.defaultColor =  selected_color;
            weather_snow.defaultColor =  Color.white;
            weather_fog.defaultColor =  Color.white;
            weather = 1;
            Level.multiplayer_weather = MapLevel.WeatherType.Rainy;
        }
        else if (x == 2)
        {
            weather_clear.defaultColor =  Color.white;
            weather_rain.defaultColor =  Color.white;
            weather_snow.defaultColor =  selected_color;
            weather_fog.defaultColor =  Color.white;
            weather = 2;
            Level.multiplayer_weather = MapLevel.WeatherType.Snowy;
        }
        else if (x == 3)
        {
            weather_clear.defaultColor =  Color.white;
            weather_rain.defaultColor =  Color.white;
            weather_snow.defaultColor =  Color.white;
            weather_fog.defaultColor =  selected_color;
            weather = 3;
            Level.multiplayer_weather = MapLevel.WeatherType.Foggy;
        }
    
    }
}
