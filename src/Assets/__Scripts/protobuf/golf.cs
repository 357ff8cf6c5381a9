// The game's protocol contracts (namespace golf), hand-written with protobuf-net from the fields the client code uses.
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public partial class req
    {
        [ProtoMember(1)]
        public type_enum type { get; set; }

        [ProtoMember(2)]
        public collect_free_bonus_request collect_free_bonus_request_data { get; set; }

        [ProtoMember(3)]
        public collect_free_bonus_result collect_free_bonus_response_data { get; set; }

        [ProtoMember(4)]
        public consume_perk_request consume_perk_request_data { get; set; }

        [ProtoMember(5)]
        public game_starting game_starting_data { get; set; }

        [ProtoMember(6)]
        public game_timeout_state game_timeout_data { get; set; }

        [ProtoMember(7)]
        public List<friend_info> get_friend_response_data { get; } = new List<friend_info>();

        [ProtoMember(8)]
        public leaderboard get_leaderboard_response_data { get; set; }

        [ProtoMember(9)]
        public gift_action gift_action_request_data { get; set; }

        [ProtoMember(10)]
        public gift_action_result gift_action_response_data { get; set; }

        [ProtoMember(11)]
        public hole_completed hole_completed_data { get; set; }

        [ProtoMember(12)]
        public lucky_shot lucky_shot_update_response_data { get; set; }

        [ProtoMember(13)]
        public match_request match_request_data { get; set; }

        [ProtoMember(14)]
        public minigame_response minigame_response_data { get; set; }

        [ProtoMember(15)]
        public minigame_result minigame_result_data { get; set; }

        [ProtoMember(16)]
        public minimize_game minimize_game_data { get; set; }

        [ProtoMember(17)]
        public next_hole next_hole_data { get; set; }

        [ProtoMember(18)]
        public open_timed_bag_for_product_request open_timed_bag_for_product_request_field { get; set; }

        [ProtoMember(19)]
        public open_timed_bag_for_product_response open_timed_bag_for_product_response_field { get; set; }

        [ProtoMember(20)]
        public open_timed_bag_for_slot_request open_timed_bag_for_slot_request_field { get; set; }

        [ProtoMember(21)]
        public open_timed_bag_for_slot_response open_timed_bag_for_slot_response_field { get; set; }

        [ProtoMember(22)]
        public pang pang_data { get; set; }

        [ProtoMember(23)]
        public ping ping_data { get; set; }

        [ProtoMember(24)]
        [System.ComponentModel.DefaultValue("")]
        public string pom_id { get; set; } = "";

        [ProtoMember(25)]
        public purchase_product purchase_product_request_data { get; set; }

        [ProtoMember(26)]
        public purchase_product_result purchase_product_response_data { get; set; }

        [ProtoMember(27)]
        public quit_game quit_game_data { get; set; }

        [ProtoMember(28)]
        public request_match request_match_data { get; set; }

        [ProtoMember(29)]
        public List<string> reward_facebook_referrals_data { get; } = new List<string>();

        [ProtoMember(30)]
        public room_chat_message room_chat_message_data { get; set; }

        [ProtoMember(31)]
        public room_create room_create_data { get; set; }

        [ProtoMember(32)]
        public room_invite_request room_invite_request_data { get; set; }

        [ProtoMember(33)]
        public room_invite_response room_invite_response_data { get; set; }

        [ProtoMember(34)]
        public room_leave room_leave_data { get; set; }

        [ProtoMember(35)]
        public room_response room_response_data { get; set; }

        [ProtoMember(36)]
        public room_start_match_request room_start_match_request_data { get; set; }

        [ProtoMember(37)]
        public room_start_match_response room_start_match_response_data { get; set; }

        [ProtoMember(38)]
        public room_status_changed room_status_changed_data { get; set; }

        [ProtoMember(39)]
        public float rtt_data { get; set; }

        [ProtoMember(40)]
        public session_state session_state_data { get; set; }

        [ProtoMember(41)]
        public shop_cards shop_card_data { get; set; }

        [ProtoMember(42)]
        public shot_taken shot_taken_data { get; set; }

        [ProtoMember(43)]
        public start_timed_bag_for_slot_request start_timed_bag_for_slot_request_field { get; set; }

        [ProtoMember(44)]
        public start_timed_bag_for_slot_response start_timed_bag_for_slot_response_field { get; set; }

        [ProtoMember(45)]
        public stop_moving stop_moving_data { get; set; }

        [ProtoMember(46)]
        public tutorial_shown tutorial_shown_data { get; set; }

        [ProtoMember(47)]
        public udp_handshake udp_handshake_field { get; set; }

        [ProtoMember(48)]
        [System.ComponentModel.DefaultValue("")]
        public string user_info_request_data { get; set; } = "";

        [ProtoMember(49)]
        public user_info_result user_info_response_data { get; set; }

        [ProtoMember(50)]
        public users_joined users_joined_data { get; set; }

        [ProtoMember(51)]
        public create_session create_session_data { get; set; }

        [ProtoMember(52)]
        public chat_message_notification chat_message_notification_data { get; set; }

        [ProtoMember(53)]
        public List<setting> update_settings_data { get; } = new List<setting>();

        [ProtoMember(54)]
        public upgrade_guest upgrade_guest_data { get; set; }

        [ProtoMember(55)]
        public friend_info friend_online_data { get; set; }

        [ProtoMember(56)]
        public List<friend_info> recently_online_friends_data { get; } = new List<friend_info>();

        [ProtoMember(70)]
        public bag_request bag_request_data { get; set; }

        [ProtoMember(71)]
        public bag_response bag_response_data { get; set; }

        [ProtoMember(72)]
        public upgrade_product upgrade_product_request_data { get; set; }

        [ProtoMember(73)]
        public upgrade_product_result upgrade_product_response_data { get; set; }

        [ProtoMember(74)]
        public equipped_items equip_items_request_data { get; set; }

        [ProtoMember(75)]
        public validate_purchase validate_purchase_request_data { get; set; }

        [ProtoMember(76)]
        public validate_purchase_result validate_purchase_response_data { get; set; }

        [ProtoMember(90)]
        public ownership_info change_ownership_data { get; set; }

        [ProtoContract]
        public enum type_enum
        {
            ping = 0,
            collect_free_bonus_request = 1,
            collect_free_bonus_response = 2,
            consume_perk_request = 3,
            consume_perk_response = 4,
            game_starting = 5,
            get_friend_request = 6,
            get_friend_response = 7,
            get_leaderboard_request = 8,
            get_leaderboard_response = 9,
            gift_action_request = 10,
            gift_action_response_request = 11,
            hole_completed = 12,
            leave_game_queue = 13,
            lucky_shot_update_request = 14,
            lucky_shot_update_response = 15,
            match_declined = 16,
            match_request = 17,
            minigame_response = 18,
            minigame_result = 19,
            minigame_shot_taken = 20,
            minimize_game = 21,
            next_hole = 22,
            pang = 23,
            player_input = 24,
            player_update = 25,
            user_info_request = 26,
            user_info_response = 27,
            users_joined_server = 28,
            GAME_TIMEOUT_STATE = 29,
            OPEN_TIMED_BAG = 30,
            OPEN_TIMED_BAG_FOR_SLOT = 31,
            OPEN_TIMED_BAG_FOR_SLOT_RESPONSE = 32,
            OPEN_TIMED_BAG_RESPONSE = 33,
            PROM_PLAYER_OF_THE_MATCH_REQ = 34,
            PURCHASE_PRODUCT = 35,
            PURCHASE_PRODUCT_RESULT = 36,
            QUIT_GAME = 37,
            REQUEST_MATCH = 38,
            REWARD_REFERRALS = 39,
            ROOM_CREATE_REQUEST = 40,
            ROOM_GENERIC_RESPONSE = 41,
            ROOM_LEAVE_ROOM_REQUEST = 42,
            ROOM_RESPONSE_REQUEST_INVITE_USER = 43,
            ROOM_SEND_CHAT_MESSAGE = 44,
            ROOM_SEND_REQUEST_INVITE_USER = 45,
            ROOM_START_MATCH_REQUEST = 46,
            ROOM_START_MATCH_RESPONSE = 47,
            ROOM_STATUS_CHANGED = 48,
            SESSION_STATE = 49,
            SHOP_UPDATE_DEAL = 50,
            SHOT_TAKEN = 51,
            START_TIMED_BAG_FOR_SLOT = 52,
            START_TIMED_BAG_FOR_SLOT_RESPONSE = 53,
            STOP_MOVING = 54,
            TUTORIAL_SHOWN = 55,
            UDP_HANDSHAKE = 56,
            BAG_REQUEST = 70,
            BAG_RESPONSE = 71,
            UPGRADE_PRODUCT = 72,
            UPGRADE_PRODUCT_RESULT = 73,
            EQUIP_ITEMS = 74,
            VALIDATE_PURCHASE = 75,
            VALIDATE_PURCHASE_RESULT = 76,
            FIELD_READY = 90,
            CHANGE_OWNERSHIP = 91,
            CREATE_SESSION = 57,
            INCORRECT_LOGIN = 58,
            CHAT_MESSAGE = 59,
            UPDATE_SETTINGS = 60,
            UPGRADE_GUEST = 61,
            FRIEND_ONLINE = 62,
            RECENTLY_ONLINE_FRIENDS = 63,
        }
    }

    [ProtoContract]
    public partial class envelope
    {
        [ProtoMember(1)]
        public compression_type_enum compression_type { get; set; }

        [ProtoMember(2)]
        public byte[] compressed_data { get; set; }

        [ProtoMember(3)]
        public int uncompressed_size { get; set; }

        [ProtoMember(4)]
        public req uncompressed_data { get; set; }

        [ProtoContract]
        public enum compression_type_enum
        {
            none = 0,
            zlib = 1,
        }
    }

    [ProtoContract]
    public partial class create_session
    {
        [ProtoMember(1)]
        public realm_enum realm { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string authentication_token { get; set; } = "";

        [ProtoContract]
        public enum realm_enum
        {
            // one realm under the spellings of two protocol versions: a guest, or a Facebook user
            FREETOPLAY = 0,
            Fb = 1,
            FB = 1,
            facebook = 1,
            Usr = 0,
            GUEST = 0,
            CASUAL = 0,
            CONNECT = 1,
        }
    }

    [ProtoContract]
    public partial class session_state
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string user_display_name { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string authentication_token { get; set; } = "";

        [ProtoMember(4)]
        [System.ComponentModel.DefaultValue("")]
        public string alternate_token { get; set; } = "";

        [ProtoMember(5)]
        public bool using_alternate_token { get; set; }

        [ProtoMember(6)]
        [System.ComponentModel.DefaultValue("")]
        public string server_props { get; set; } = "";

        [ProtoMember(7)]
        public ulong session_id { get; set; }

        [ProtoMember(8)]
        [System.ComponentModel.DefaultValue("")]
        public string matches_status { get; set; } = "";

        [ProtoMember(9)]
        public ulong user_bucks { get; set; }

        [ProtoMember(10)]
        public ulong user_coins { get; set; }

        [ProtoMember(11)]
        public user_info_update facebook_bonus { get; set; }

        [ProtoMember(12)]
        public List<referral_reward_info> facebook_referral_rewards { get; } = new List<referral_reward_info>();

        [ProtoMember(13)]
        public List<uint> facebook_referral_products { get; } = new List<uint>();

        [ProtoMember(14)]
        public List<tier_info> tier_population { get; } = new List<tier_info>();

        [ProtoMember(15)]
        public List<setting> settings { get; } = new List<setting>();

        [ProtoMember(16)]
        public List<free_bonus> free_bonus_status { get; } = new List<free_bonus>();

        [ProtoMember(17)]
        public List<user_timed_bag> user_timed_bags { get; } = new List<user_timed_bag>();

        [ProtoMember(18)]
        public shop_cards shop_deal_status { get; set; }

        [ProtoMember(19)]
        [System.ComponentModel.DefaultValue("")]
        public string latest_configuration { get; set; } = "";

        [ProtoMember(20)]
        public List<int> achievements { get; } = new List<int>();

        [ProtoMember(21)]
        public List<int> achievements_to_collect { get; } = new List<int>();

        [ProtoMember(22)]
        public bool is_paying_customer { get; set; }

        [ProtoMember(23)]
        public List<abtest_registration> user_abtests { get; } = new List<abtest_registration>();

        [ProtoMember(24)]
        public video_ads_response video_ads_status { get; set; }

        [ProtoMember(25)]
        public tutorial_shown tutorial_data { get; set; }

        [ProtoMember(26)]
        public bool rate_it_enabled { get; set; }

        [ProtoMember(27)]
        public lucky_shot lucky_shot_status { get; set; }

        [ProtoMember(28)]
        public List<new_holes_info> new_holes_info_data { get; } = new List<new_holes_info>();

        [ProtoMember(29)]
        public List<free_gift> free_gifts { get; } = new List<free_gift>();

        [ProtoMember(30)]
        public List<gifting_exchange> last_received_gifts { get; } = new List<gifting_exchange>();

        [ProtoMember(31)]
        public List<gifting_exchange> last_sent_gifts { get; } = new List<gifting_exchange>();

        [ProtoMember(32)]
        public List<gifting_exchange> last_sent_gift_requests { get; } = new List<gifting_exchange>();

        [ProtoMember(33)]
        public List<subsystem_auth_token> subsystem_auth_token_data { get; } = new List<subsystem_auth_token>();

        // The products the player owns (items, club cards and levels, bags, ball powers) and what is equipped.
        [ProtoMember(70)]
        public List<user_product> user_products { get; } = new List<user_product>();

        [ProtoMember(71)]
        public equipped_items equipped_items { get; set; }

        [ProtoMember(34)]
        public int user_level { get; set; }

        [ProtoMember(35)]
        public int user_xp { get; set; }
    }

    [ProtoContract]
    public partial class new_holes_info
    {
        [ProtoMember(1)]
        public int tier_id { get; set; }

        [ProtoMember(2)]
        public int index { get; set; }
    }

    // ---- Match ----

    [ProtoContract]
    public partial class game_starting
    {
        [ProtoMember(1)]
        public game_metadata game_metadata { get; set; }

        [ProtoMember(2)]
        public vector light_direction { get; set; }

        [ProtoMember(3)]
        public uint player_match_id { get; set; }

        [ProtoMember(4)]
        [System.ComponentModel.DefaultValue("")]
        public string match_id { get; set; } = "";

        [ProtoMember(5)]
        public List<golf_player> players { get; } = new List<golf_player>();

        [ProtoMember(6)]
        public long sudden_death_time { get; set; }

        [ProtoMember(7)]
        public uint environment { get; set; }

        [ProtoMember(8)]
        public List<int> holes_sequence { get; } = new List<int>();
    }

    [ProtoContract]
    public partial class game_metadata
    {
        [ProtoMember(1)]
        public int tier_id { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";
    }

    [ProtoContract]
    public partial class golf_player
    {
        [ProtoMember(1)]
        public uint id { get; set; }

        [ProtoMember(2)]
        public uint start_position { get; set; }

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name { get; set; } = "";

        [ProtoMember(4)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(5)]
        public equipped_items equipped_items { get; set; }
    }

    [ProtoContract]
    public partial class equipped_items
    {
        [ProtoMember(1)]
        public List<int> ball_items { get; } = new List<int>();

        [ProtoMember(2)]
        public List<int> clubs { get; } = new List<int>();
    }

    [ProtoContract]
    public partial class vector
    {
        [ProtoMember(1)]
        public double x { get; set; }

        [ProtoMember(2)]
        public double y { get; set; }

        [ProtoMember(3)]
        public double z { get; set; }
    }

    [ProtoContract]
    public partial class shot_taken
    {
        [ProtoMember(1)]
        public uint packet_id { get; set; }

        [ProtoMember(2)]
        public uint match_id { get; set; }

        [ProtoMember(3)]
        public uint hole_id { get; set; }

        [ProtoMember(4)]
        public vector position { get; set; }

        [ProtoMember(5)]
        public vector velocity { get; set; }

        [ProtoMember(6)]
        public double rtt { get; set; }
    }

    [ProtoContract]
    public partial class stop_moving
    {
        [ProtoMember(1)]
        public uint packet_id { get; set; }

        [ProtoMember(2)]
        public uint match_id { get; set; }

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string position { get; set; } = "";
    }

    [ProtoContract]
    public partial class hole_completed
    {
        [ProtoMember(1)]
        public uint match_id { get; set; }

        [ProtoMember(2)]
        public uint hole_id { get; set; }

        [ProtoMember(3)]
        public List<player_rank> rank { get; } = new List<player_rank>();

        [ProtoMember(4)]
        public bool start_sudden_death { get; set; }
    }

    // The achievements' action type for a hole played (OnHoleCompleted).
    [ProtoContract]
    public partial class hole_complete
    {
    }

    [ProtoContract]
    public partial class next_hole
    {
        [ProtoMember(1)]
        public uint match_id { get; set; }

        [ProtoMember(2)]
        public List<player_rank> rank { get; } = new List<player_rank>();
    }

    [ProtoContract]
    public partial class player_rank
    {
        [ProtoMember(1)]
        public uint match_id { get; set; }

        [ProtoMember(2)]
        public int points { get; set; }

        [ProtoMember(3)]
        public int position { get; set; }
    }

    [ProtoContract]
    public partial class quit_game
    {
        [ProtoMember(1)]
        public uint match_id { get; set; }
    }

    [ProtoContract]
    public partial class minimize_game
    {
        [ProtoMember(1)]
        public bool pause { get; set; }

        [ProtoMember(2)]
        public uint match_id { get; set; }
    }

    [ProtoContract]
    public partial class match_request
    {
    }

    [ProtoContract]
    public partial class request_match
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string opponent_id { get; set; } = "";

        [ProtoMember(2)]
        public int tier_id { get; set; }
    }

    [ProtoContract]
    public partial class users_joined
    {
        [ProtoMember(1)]
        public List<string> users_queue { get; } = new List<string>();
    }

    [ProtoContract]
    public partial class ping
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public float player_rtt { get; set; }
    }

    [ProtoContract]
    public partial class pang
    {
        [ProtoMember(1)]
        public int id { get; set; }
    }

    [ProtoContract]
    public partial class udp_handshake
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string token { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string ipAddress { get; set; } = "";

        [ProtoMember(3)]
        public int port { get; set; }
    }

    [ProtoContract]
    public partial class game_timeout_state
    {
        [ProtoMember(1)]
        public time_enum timer_state { get; set; }

        [ProtoMember(2)]
        public game_state_enum game_state { get; set; }

        [ProtoContract]
        public enum time_enum
        {
            TIMER_ON = 0,
            TIMER_OFF = 1,
        }

        [ProtoContract]
        public enum game_state_enum
        {
            INGAME_STATE = 0,
            OUTGAME_STATE = 1,
        }
    }

    [ProtoContract]
    public partial class consume_perk_request
    {
        [ProtoMember(1)]
        public uint perk_id { get; set; }
    }

    [ProtoContract]
    public partial class ownership_info
    {
        [ProtoMember(1)]
        public int match_id { get; set; }

        [ProtoMember(2)]
        public level_type level { get; set; }

        [ProtoMember(3)]
        public int hole_id { get; set; }

        [ProtoMember(4)]
        public int record_id { get; set; }

        [ProtoContract]
        public enum level_type
        {
            begginer = 0,
            LIGHT_MONKEY = 1,
            GORILA = 2,
        }

        [ProtoContract]
        public enum environment
        {
            windmill = 0,
        }
    }

    // ---- Rooms and chat ----

    [ProtoContract]
    public partial class room_create
    {
    }

    [ProtoContract]
    public partial class room_response
    {
        [ProtoMember(1)]
        public response_to_enum type { get; set; }

        [ProtoMember(2)]
        public result_enum result { get; set; }

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";

        [ProtoContract]
        public enum response_to_enum
        {
            REQUEST_CREATE_ROOM = 0,
            REQUEST_JOIN_ROOM = 1,
            REQUEST_INVITE_RESPONSE = 2,
            REQUEST_START_MATCH = 3,
            REQUEST_START_MATCH_RESPONSE = 4,
            REQUEST_GET_USER_INFO = 5,
            REQUEST_LEAVE_ROOM = 6,
            REQUEST_ABORT_MATCH = 7,
        }

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            FAIL_CONNECTION = 1,
        }
    }

    [ProtoContract]
    public partial class room_invite_request
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string host_id { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string friend_id { get; set; } = "";
    }

    [ProtoContract]
    public partial class room_invite_response
    {
        [ProtoMember(1)]
        public bool accept { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";
    }

    [ProtoContract]
    public partial class room_leave
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";
    }

    [ProtoContract]
    public partial class room_start_match_request
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";

        [ProtoMember(3)]
        public golf_player player_customization { get; set; }

        [ProtoMember(4)]
        public ulong session_id { get; set; }

        [ProtoMember(5)]
        public int client_version { get; set; }
    }

    [ProtoContract]
    public partial class room_start_match_response
    {
        [ProtoMember(1)]
        public bool accept { get; set; }

        [ProtoMember(2)]
        public golf_player player_customization { get; set; }

        [ProtoMember(3)]
        public ulong session_id { get; set; }

        [ProtoMember(4)]
        public int client_version { get; set; }
    }

    [ProtoContract]
    public partial class room_status_changed
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string room_pid { get; set; } = "";

        [ProtoMember(2)]
        public int tier_id { get; set; }

        [ProtoMember(3)]
        public status_enum room_status { get; set; }

        [ProtoMember(4)]
        [System.ComponentModel.DefaultValue("")]
        public string host_id { get; set; } = "";

        [ProtoMember(5)]
        public int countdown { get; set; }

        [ProtoMember(6)]
        public List<string> joined_users { get; } = new List<string>();

        [ProtoMember(7)]
        public List<string> invited_users { get; } = new List<string>();

        [ProtoMember(8)]
        public List<string> playing_users { get; } = new List<string>();

        [ProtoContract]
        public enum status_enum
        {
            MATCH_WAITING_FOR_START = 0,
            NOT_PLAYING = 1,
            WAITING_MATCH_START = 2,
            NOTIFICATION_SENT = 3,
            STARTED_MATCH_MAKING = 4,
        }
    }

    [ProtoContract]
    public partial class room_chat_message
    {
        [ProtoMember(1)]
        public int message_type { get; set; }

        [ProtoMember(2)]
        public int message_category { get; set; }

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";
    }

    [ProtoContract]
    public partial class chat_message_notification
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id_from { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string unique_user_id { get; set; } = "";

        [ProtoMember(3)]
        public int message_type { get; set; }

        [ProtoMember(4)]
        public int message_category { get; set; }
    }

    // ---- Economy: purchases, bonuses, bags, deals, lucky shot ----

    [ProtoContract]
    public partial class purchase_product
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string purchase_id { get; set; } = "";

        [ProtoMember(2)]
        public int quantity { get; set; }

        [ProtoMember(3)]
        public bool use_cash_conversion { get; set; }

        [ProtoMember(4)]
        public bool is_deal { get; set; }
    }

    [ProtoContract]
    public partial class purchase_product_result
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string purchase_id { get; set; } = "";

        [ProtoMember(3)]
        public List<user_info_update> product_updates { get; } = new List<user_info_update>();

        [ProtoMember(4)]
        public ulong virtual_purchase_event_id { get; set; }

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            INSUFFICIENT_FUNDS = 1,
            UNKNOWN_PRODUCT = 2,
            NO_PRICE = 3,
            SOLD_OUT = 4,
        }
    }

    [ProtoContract]
    public partial class user_info_update
    {
        [ProtoMember(1)]
        public int product_id { get; set; }

        [ProtoMember(2)]
        public int delta_amount { get; set; }

        [ProtoMember(3)]
        public int final_amount { get; set; }

        [ProtoMember(4)]
        public type_enum type { get; set; }

        [ProtoContract]
        public enum type_enum
        {
            item = 0,
            coin = 1,
            bucks = 2,
            soft_currency = 3,
            hard_currency = 4,
            golf_points = 5,
            COINS = 6,
            GOLF_CASH = 7,
            SOFT_CURRENCY = 8,
            HARD_CURRENCY = 9,
            PRODUCT = 10,
            BOX = 11,
            TIME_BOX = 12,
            UPDATE = 13,
        }
    }

    [ProtoContract]
    public partial class collect_free_bonus_request
    {
        [ProtoMember(1)]
        public game_type_enum type { get; set; }

        [ProtoContract]
        public enum game_type_enum
        {
            coins = 0,
            chest = 1,
            free_box = 2,
        }
    }

    [ProtoContract]
    public partial class collect_free_bonus_result
    {
        [ProtoMember(1)]
        public free_bonus next_bonus { get; set; }
    }

    [ProtoContract]
    public partial class free_bonus
    {
        [ProtoMember(1)]
        public game_type_enum type { get; set; }

        [ProtoMember(2)]
        public long interval_in_secs { get; set; }

        [ProtoMember(3)]
        public long secs_since_last { get; set; }

        [ProtoMember(4)]
        public int delta_amount { get; set; }

        [ProtoMember(5)]
        public List<item_won> items_won { get; } = new List<item_won>();

        [ProtoContract]
        public enum game_type_enum
        {
            coins = 0,
            chest = 1,
            mystery_chest = 2,
        }
    }

    [ProtoContract]
    public partial class item_won
    {
        [ProtoMember(1)]
        public int items_id { get; set; }

        [ProtoMember(2)]
        public int quantity { get; set; }

        [ProtoMember(3)]
        public int duplicate_id { get; set; }
    }

    [ProtoContract]
    public partial class bag_request
    {
        [ProtoMember(1)]
        public bag_type type { get; set; }

        [ProtoMember(2)]
        public page_type page { get; set; }

        [ProtoContract]
        public enum bag_type
        {
            common = 0,
            premium = 1,
            vip = 2,
        }

        [ProtoContract]
        public enum page_type
        {
            free = 0,
        }
    }

    [ProtoContract]
    public partial class bag_response
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public List<bag_product> products { get; } = new List<bag_product>();

        [ProtoMember(3)]
        public List<item_won> items_won { get; } = new List<item_won>();

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            INSUFFICIENT_FUNDS = 1,
            NOT_ALLOWED = 2,
        }
    }

    [ProtoContract]
    public partial class bag_product
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int quantity { get; set; }
    }

    [ProtoContract]
    public partial class user_product
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int quantity { get; set; }
    }

    [ProtoContract]
    public partial class upgrade_product
    {
        [ProtoMember(1)]
        public int product_id { get; set; }

        [ProtoMember(2)]
        public int quantity { get; set; }
    }

    [ProtoContract]
    public partial class upgrade_product_result
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public int product_id { get; set; }

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            INSUFFICIENT_FUNDS = 1,
            UNKNOWN_PRODUCT = 2,
            MAX_LEVEL = 3,
            NOT_ENOUGH_CARDS = 4,
        }
    }

    // A store receipt the game server checks before the purchase is granted.
    [ProtoContract]
    public partial class validate_purchase
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string product_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string receipt { get; set; } = "";
    }

    [ProtoContract]
    public partial class validate_purchase_result
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string product_id { get; set; } = "";

        [ProtoMember(3)]
        public List<user_info_update> product_updates { get; } = new List<user_info_update>();

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            INVALID_RECEIPT = 1,
        }
    }

    [ProtoContract]
    public partial class start_timed_bag_for_slot_request
    {
        [ProtoMember(1)]
        public int slot { get; set; }
    }

    [ProtoContract]
    public partial class start_timed_bag_for_slot_response
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public List<user_timed_bag> user_timed_bags { get; } = new List<user_timed_bag>();

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            FAIL = 1,
        }
    }

    [ProtoContract]
    public partial class open_timed_bag_for_slot_request
    {
        [ProtoMember(1)]
        public int slot { get; set; }
    }

    [ProtoContract]
    public partial class open_timed_bag_for_slot_response
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public List<item_won> items_won { get; } = new List<item_won>();

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            NOT_READY = 1,
        }
    }

    [ProtoContract]
    public partial class open_timed_bag_for_product_request
    {
        [ProtoMember(1)]
        public int slot { get; set; }
    }

    [ProtoContract]
    public partial class open_timed_bag_for_product_response
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoContract]
        public enum result_enum
        {
            SUCCESS = 0,
            FAIL = 1,
            INSUFFICIENT_FUNDS = 2,
        }
    }

    [ProtoContract]
    public partial class user_timed_bag
    {
        [ProtoMember(1)]
        public uint id { get; set; }

        [ProtoMember(2)]
        public int slot { get; set; }

        [ProtoMember(3)]
        public status_enum status { get; set; }

        [ProtoMember(4)]
        public int category { get; set; }

        [ProtoMember(5)]
        public long expiration_time { get; set; }

        [ProtoMember(6)]
        public long seconds_remaining { get; set; }

        // Names other than EMPTY are parsed by name into TimedBox.TimedBoxState (BoxesManager.cs:285, 395).
        [ProtoContract]
        public enum status_enum
        {
            EMPTY = 0,
            waiting = 1,
            ready = 2,
            collected = 3,
        }
    }

    [ProtoContract]
    public partial class shop_cards
    {
        [ProtoMember(1)]
        public long seconds_remaining { get; set; }

        [ProtoMember(2)]
        public List<shop_card> cards { get; } = new List<shop_card>();
    }

    [ProtoContract]
    public partial class shop_card
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int quantity { get; set; }

        [ProtoMember(3)]
        public int remaining { get; set; }

        [ProtoMember(4)]
        public int max_buyable { get; set; }

        [ProtoMember(5)]
        public List<int> prizes { get; } = new List<int>();

        [ProtoMember(6)]
        public List<string> currencies { get; } = new List<string>();
    }

    [ProtoContract]
    public partial class lucky_shot
    {
        [ProtoMember(1)]
        public int holeId { get; set; }

        [ProtoMember(2)]
        public int prizeId { get; set; }

        [ProtoMember(3)]
        public int spawnPointId { get; set; }

        [ProtoMember(4)]
        public long secs_until_next_free_lucky_shot { get; set; }

        [ProtoMember(5)]
        public List<int> already_won { get; } = new List<int>();

        [ProtoMember(6)]
        public vector light_direction { get; set; }
    }

    [ProtoContract]
    public partial class minigame_result
    {
        [ProtoMember(1)]
        public int result { get; set; }

        [ProtoMember(2)]
        public int secondary_id { get; set; }
    }

    [ProtoContract]
    public partial class minigame_response
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public user_info_update prize { get; set; }

        [ProtoMember(3)]
        public uint timed_bag_id { get; set; }

        [ProtoMember(4)]
        public List<item_won> items_won { get; } = new List<item_won>();

        [ProtoContract]
        public enum result_enum
        {
            OK = 0,
        }
    }

    [ProtoContract]
    public partial class video_ads_response
    {
        [ProtoContract]
        public enum placement_id
        {
            progressive = 0,
        }
    }

    // ---- Social: users, friends, gifts, settings ----

    [ProtoContract]
    public partial class friend_info
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string facebook_id { get; set; } = "";

        [ProtoMember(4)]
        public bool is_online { get; set; }

        [ProtoMember(5)]
        public bool is_in_same_data_center { get; set; }

        [ProtoMember(6)]
        public bool is_challengable { get; set; }
    }

    [ProtoContract]
    public partial class upgrade_guest
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string facebook_token { get; set; } = "";

        [ProtoMember(2)]
        public bool success { get; set; }
    }

    [ProtoContract]
    public partial class user_info_result
    {
        [ProtoMember(1)]
        public result_enum result { get; set; }

        [ProtoMember(2)]
        public user_data user_data { get; set; }

        [ProtoContract]
        public enum result_enum
        {
            ok = 0,
            not_found = 1,
        }
    }

    [ProtoContract]
    public partial class user_data
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string country_code { get; set; } = "";

        [ProtoMember(4)]
        public List<int> latest_achievements { get; } = new List<int>();

        [ProtoMember(5)]
        public int total_winnings { get; set; }

        [ProtoMember(6)]
        public int win_streak { get; set; }

        [ProtoMember(7)]
        public int best_win_streak { get; set; }

        [ProtoMember(8)]
        public int games_played { get; set; }

        [ProtoMember(9)]
        public int games_won { get; set; }

        [ProtoMember(10)]
        public int best_rank_global { get; set; }

        [ProtoMember(11)]
        public int best_rank_country { get; set; }

        [ProtoMember(12)]
        public int holes_in_one { get; set; }

        [ProtoMember(13)]
        public int level { get; set; }

        [ProtoMember(14)]
        public equipped_items equipped_items { get; set; }

        [ProtoMember(15)]
        public List<int> equipped_items_level { get; } = new List<int>();

        [ProtoMember(16)]
        public int loss_streak { get; set; }
    }

    [ProtoContract]
    public partial class leaderboard
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string name { get; set; } = "";

        [ProtoMember(2)]
        public List<leaderboard_entry> entries { get; } = new List<leaderboard_entry>();
    }

    [ProtoContract]
    public partial class leaderboard_entry
    {
        [ProtoMember(1)]
        public int position { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name { get; set; } = "";

        [ProtoMember(4)]
        public int score { get; set; }
    }

    [ProtoContract]
    public enum gift_action_type
    {
        send_gift = 0,
        send_gift_request = 1,
        consume_gift = 2,
        consume_gift_request = 3,
    }

    [ProtoContract]
    public partial class gift_action
    {
        [ProtoMember(1)]
        public gift_action_type type { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string object_id { get; set; } = "";

        [ProtoMember(3)]
        public uint amount { get; set; }

        [ProtoMember(4)]
        [System.ComponentModel.DefaultValue("")]
        public string fb_request_id { get; set; } = "";

        [ProtoMember(5)]
        public gifting_exchange_party other_party { get; set; }
    }

    [ProtoContract]
    public partial class gift_action_result
    {
        [ProtoMember(1)]
        public gift_action_type type { get; set; }
    }

    [ProtoContract]
    public partial class gifting_exchange_party
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string user_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string display_name { get; set; } = "";
    }

    [ProtoContract]
    public partial class gifting_exchange
    {
        [ProtoMember(1)]
        public gifting_exchange_party other_party { get; set; }

        [ProtoMember(2)]
        public uint amount { get; set; }

        [ProtoMember(3)]
        public long ttl_next { get; set; }
    }

    [ProtoContract]
    public partial class free_gift
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string fake_object_id { get; set; } = "";

        [ProtoMember(2)]
        public gifting_exchange_party other_party { get; set; }

        [ProtoMember(3)]
        public uint amount { get; set; }
    }

    [ProtoContract]
    public partial class referral_reward_info
    {
        [ProtoMember(1)]
        public int coins { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string referred_user_id { get; set; } = "";

        [ProtoMember(3)]
        [System.ComponentModel.DefaultValue("")]
        public string referred_display_name { get; set; } = "";
    }

    [ProtoContract]
    public partial class tier_info
    {
        [ProtoMember(1)]
        public int id { get; set; }

        [ProtoMember(2)]
        public int population { get; set; }
    }

    [ProtoContract]
    public partial class setting
    {
        [ProtoMember(1)]
        public setting_enum name { get; set; }

        [ProtoMember(2)]
        public setting_value value { get; set; }

        [ProtoContract]
        public enum setting_enum
        {
            SHOULD_NOT_RECEIVE_FRIENDS_STATUS = 0,
            SHOULD_NOT_SEND_MY_STATUS = 1,
        }
    }

    [ProtoContract]
    public partial class setting_value
    {
        [ProtoMember(1)]
        public bool bool_value { get; set; }
    }

    [ProtoContract]
    public partial class subsystem_auth_token
    {
        [ProtoMember(1)]
        public subsystem_type type { get; set; }

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string token { get; set; } = "";

        [ProtoContract]
        public enum subsystem_type
        {
            GDPR = 0,
        }
    }

    [ProtoContract]
    public partial class abtest_registration
    {
        [ProtoMember(1)]
        [System.ComponentModel.DefaultValue("")]
        public string test_id { get; set; } = "";

        [ProtoMember(2)]
        [System.ComponentModel.DefaultValue("")]
        public string test_group { get; set; } = "";
    }

    [ProtoContract]
    public partial class tutorial_shown
    {
        [ProtoMember(1)]
        public int index { get; set; }

        [ProtoMember(2)]
        public List<int> completed_states { get; } = new List<int>();
    }
}

// Imported by Standard_Assets/Scripts/GolfPlayer.cs; no type of it is used.
namespace golf.matches
{
}
