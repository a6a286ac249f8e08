/*
 * Holds game-wide ids, layer numbers, clip and child names, asset paths and sound indices shared
 * by the rest of the program. const members are baked into callers at compile time, while static
 * fields can be changed at runtime and are read when used. Several groups reuse numbers from other
 * groups or from ItemType, EffectID and NpcType, so equal numbers across groups do not mean the
 * same thing.
 */
using UnityEngine;

public class GameDef
{
	//layer
	public const int	LAYER_BIAN_MIN_OR_BIAN_STAND	= 8;
	/// <summary>
	/// Shares 9 with LAYER_CHARACTER.
	/// </summary>
	public const int	LAYER_HIT_BOX_MIN	= 9;
	public const int	LAYER_FLOWER = 10;
	public const int	LAYER_TERRAIN = 11;
	
	/// <summary>
	/// 方向
	/// </summary>
	public const int	DIRECTION_N	= 0;
	
	/// <summary>
	/// Only north and west are defined here, as 0 and -1.
	/// </summary>
	public const int	DIRECTION_W = -1;

	/// <summary>
	/// Zero is reserved as the invalid type, so the real types start at 1.
	/// </summary>
	public const int	ZHIZHEN_TYPE_INVALID  = 0;
	public const int	ZHIZHEN_TYPE_ENTERBOX = 1;
	public const int	ZHIZHEN_TYPE_DEATHBOX = 2;
	
	/// <summary>
	/// The two depth values are adjacent, 20 and 21.
	/// </summary>
	public const int	DEPTH_FRONT = 20;
	public const int	DEPTH_TOP = 21;
	
	/// <summary>
	/// Item types run from 1 to 12 with no gap; ITEM_TYPE_COUNT must match the highest one.
	/// </summary>
	public const int	ITEM_TYPE_01 = 1;
	public const int	ITEM_TYPE_02 = 2;
	public const int	ITEM_TYPE_03 = 3;
	public const int	ITEM_TYPE_04 = 4;
	public const int	ITEM_TYPE_05 = 5;
	public const int	ITEM_TYPE_06 = 6;
	public const int	ITEM_TYPE_07 = 7;
	public const int	ITEM_TYPE_08 = 8;
	public const int	ITEM_TYPE_09 = 9;
	public const int	ITEM_TYPE_10 = 10;
	public const int	ITEM_TYPE_11 = 11;
	public const int	ITEM_TYPE_12 = 12;
	
	/// <summary>
	/// Buff types run from 1 to 7.
	/// </summary>
	public const int	BUFF_TYPE_01 = 1;
	public const int	BUFF_TYPE_02 = 2;
	public const int	BUFF_TYPE_03 = 3;
	public const int	BUFF_TYPE_04 = 4;
	public const int	BUFF_TYPE_05 = 5;
	public const int	BUFF_TYPE_06 = 6;
	public const int	BUFF_TYPE_07 = 7;
	
	/// <summary>
	/// Declared out of order but valued A=1, B=2, C=3, D=4.
	/// </summary>
	public const int	OPTION_C = 3;
	public const int	OPTION_A = 1;
	public const int	OPTION_D = 4;
	public const int	OPTION_B = 2;
	
	/// <summary>
	/// Values are not contiguous: 0 through 11, then 20.
	/// </summary>
	public const int	OBSTACLE_TYPE_00 = 0;
	public const int	OBSTACLE_TYPE_01 = 1;
	public const int	OBSTACLE_TYPE_02 = 2;
	public const int	OBSTACLE_TYPE_03 = 3;
	public const int	OBSTACLE_TYPE_04 = 4;
	public const int	OBSTACLE_TYPE_05 = 5;
	public const int	OBSTACLE_TYPE_06 = 6;
	public const int	OBSTACLE_TYPE_07 = 7;
	public const int	OBSTACLE_TYPE_08 = 8;
	public const int	OBSTACLE_TYPE_09 = 9;
	public const int	OBSTACLE_TYPE_10 = 10;
	public const int	OBSTACLE_TYPE_11 = 11;
	public const int	OBSTACLE_TYPE_20 = 20;
	
	/// <summary>
	/// Reward types run 1 to 6.
	/// </summary>
	public const int	REWARD_TYPE_01 = 1;
	public const int	REWARD_TYPE_02 = 2;
	public const int	REWARD_TYPE_03 = 3;
	public const int	REWARD_TYPE_04 = 4;
	public const int	REWARD_TYPE_05 = 5;
	public const int	REWARD_TYPE_06 = 6;
	
	/// <summary>
	/// Result types have only two values, 1 and 2.
	/// </summary>
	public const int	RESULT_TYPE_01 = 1;
	public const int	RESULT_TYPE_02 = 2;
	
	/// <summary>
	/// TriggerBox的名字
	/// </summary>
	public const string	TRIGGERBOX_NAME_ENTER = "EnterBox";
	
	public const string	TRIGGERBOX_NAME_DEATH = "DeathBox";
	
	//指针动作
	public const string ZHIZHEN_ANIMATION_ENTERC = "EnterC";
	
	public const string ZHIZHEN_ANIMATION_LEAVEM = "LeaveM";
	
	/// <summary>
	/// A static field, so unlike the const item ids it counts it can change at runtime; it equals
	/// ITEM_TYPE_12.
	/// </summary>
	public static int	ITEM_TYPE_COUNT = 12;
	
	//buff
	public static string	SPEED_CONSUME_GOLD	= "Gold";
	
	public static string	BUFF_STAR = "Magnet";
	
	public static string	BUFF_SHIELD = "Sheild";
	
	public static string	BUFF_ACCELERATE = "SpeedUp";
	
	public static string	BUFF_DOUBLE = "Double";
	
	public static string	BUFF_WOUND = "Wound";
	
	//shield break effect
	public static string	SHIELD_BREAK = "Sheild_Break";
	public static string	GLIDE = "Glide";
	
	//role animation
	public static string	ANIMATION_FLY = "Act_Fly_01";
	
	public static string	ANIMATION_WOUND = "Act_Wound_01";//"Wound";
	
	public static string	ACTION_FLY = "Act_Fly_01";//"Fly";
	
	public static string	SPEC_ACTION_FLY = "Act_SpecFly_01";//"SpecFly";
	
	public static string	ANIMATION_HIT = "Act_Attack_01";
	
	public static string	ANIMATION_HURT = "Act_Hurt_01";
	
	public static string	ANIMATION_RUN = "Act_Run_01";//"Run";
	
	public static string	ANIMATION_DEAD = "Act_Death_01";//"Death";

	public static string	ANIMATION_START_DANCE = "Start_Boss_Gank_01";
	public static string ANIMATION_START_GANK = "Start_Boss_Gank_02";
	
	public static string	ANIMATION_START_RUN = "Start_Boss_Run_01";
	
	public static string	ANIMATION_ATTACK = "Act_Attack_01";//"Attack"
	public static string	ANIMATION_ATTACK2 = "Act_Attack_02";//"Attack2"
	public static string	ANIMATION_STAND = "Act_Stand_01";//"Stand"
	
	public static string ANIMATION_GIRL_START_STAND = "Start_Girl_Stand_01";
	
	public static string ANIMATION_GIRL_START_RUN = "Start_Girl_Run_01";
	
	public static string ANIMATION_GIRL_START_GANK = "Start_Girl_Gank_01";
	
	public static string	ANIMATION_GIRL_STAND = "Act_Stand_01";
	public static string	ANIMATION_GIRL_APPEAR = "Act_Appear_01";
	
	public static string V_HOLDER = "V_SEAT0";
	
	/// <summary>
	/// Role and pet indices start at 1, not 0.
	/// </summary>
	public static int	ROLE_INDEX_01 = 1;
	public static int	ROLE_INDEX_02 = 2;
	public static int	ROLE_INDEX_03 = 3;
	public static int	ROLE_INDEX_04 = 4;
	public static int	ROLE_INDEX_05 = 5;
	
	public static int	PET_INDEX_01 = 1;
	public static int	PET_INDEX_02 = 2;
	public static int	PET_INDEX_03 = 3;
	public static int	PET_INDEX_04 = 4;
	public static int	PET_INDEX_05 = 5;
	public static int	PET_INDEX_06 = 6;

	//加速度
	public static float	ACCELERATION = 30f;
	
	
	//loading 场景
	public static int	SCENE_INDEX_BEGIN;
	
	public static int	SCENE_INDEX_DEFAULT;
	
	/// <summary>
	/// Numbered scenes 1 to 3 map to SKYBOX_01 to SKYBOX_03 in DisplayManager.SwitchScene.
	/// </summary>
	public static int	SCENE_INDEX_01	= 1;
	
	public static int	SCENE_INDEX_02	= 2;
	
	public static int	SCENE_INDEX_03	= 3;
	
	/// <summary>
	/// Asset bundle keys preloaded by DisplayManager.Init and then read by SwitchScene;
	/// SKYBOX_BEGIN is the _00 file.
	/// </summary>
	public static string SKYBOX_01 = "media/Scene/SkyBox/SkyBox_01.dat";
	
	public static string SKYBOX_02 = "media/Scene/SkyBox/SkyBox_02.dat";
	
	public static string SKYBOX_03 = "media/Scene/SkyBox/SkyBox_03.dat";
	
	public static string SKYBOX_BEGIN = "media/Scene/SkyBox/SkyBox_00.dat"; 
	
	//常用uiid
	public static int	RECT_INDEX_BUTTONSTART	= 1;
	
	public static int	RECT_INDEX_GIFTCOUNT	= 2;
	
	public static int	RECT_INDEX_SETTING	= 3;
	
	/// <summary>
	/// UI ids run 1 to 34 without gaps.
	/// </summary>
	public static int	UI_ID_01 = 1;
	public static int	UI_ID_02 = 2;
	public static int	UI_ID_03 = 3;
	public static int	UI_ID_04 = 4;
	public static int	UI_ID_05 = 5;
	public static int	UI_ID_06 = 6;
	public static int	UI_ID_07 = 7;
	public static int	UI_ID_08 = 8;
	public static int	UI_ID_09 = 9;
	public static int	UI_ID_10 = 10;
	public static int	UI_ID_11 = 11;
	public static int	UI_ID_12 = 12;
	public static int	UI_ID_13 = 13;
	public static int	UI_ID_14 = 14;
	public static int	UI_ID_15 = 15;
	public static int	UI_ID_16 = 16;
	public static int	UI_ID_17 = 17;
	public static int	UI_ID_18 = 18;
	public static int	UI_ID_19 = 19;
	public static int	UI_ID_20 = 20;
	public static int	UI_ID_21 = 21;
	public static int	UI_ID_22 = 22;
	public static int	UI_ID_23 = 23;
	public static int	UI_ID_24 = 24;
	public static int	UI_ID_25 = 25;
	public static int	UI_ID_26 = 26;
	public static int	UI_ID_27 = 27;
	public static int	UI_ID_28 = 28;
	public static int	UI_ID_29 = 29;
	public static int	UI_ID_30 = 30;
	public static int	UI_ID_31 = 31;
	public static int	UI_ID_32 = 32;
	public static int	UI_ID_33 = 33;
	public static int	UI_ID_34 = 34;

	//runner layers; the runner's ground ray looks at layer 8 only
	public const int	LAYER_GROUND = 8;
	/// <summary>
	/// Shares 9 with LAYER_HIT_BOX_MIN above.
	/// </summary>
	public const int	LAYER_CHARACTER = 9;
	public const int	LAYER_BOSS = 12;
	/// <summary>
	/// Layer numbers in this group are not contiguous: 8, 9, 12, 14.
	/// </summary>
	public const int	LAYER_OBSTACLE = 14;
	public const int	ࣉ = 12;

	//runner children and particles, looked up by name
	public static string	CHILD_COLLECTIONGOLD = "Gold";
	public static string	CHILD_MAGNET = "Magnet";
	public static string	CHILD_SHEIELD = "Sheild";
	public static string	CHILD_SHEILDBREAK = "Sheild_Break";
	public static string	CHILD_SKATEBOARDFLY = "SkateboardFly";
	public static string	CHILD_GLIDE = "Glide";
	public static string	CHILD_RIDE_PARENT = "RidePoint";
	public static string	PARTICLE_SPEEDUP = "SpeedUp";
	public static string	PARTICLE_WOUND = "Wound";
	public static string	PARTICLEBuff = "Buff";
	public static string	PARTICLERingRed = "RingRed";

	//clip names of pets, track items and the boss
	public static string	ACTION_RUN = "Run";
	public static string	ACTION_IDLE = "Idle";
	public static string	ANIM_OBSTACLE_FLY = "Fly";
	public static string	ANIM_OBSTACLE_JUMP = "Jump";
	public static string	TIWAIN = "TiWaIn";
	public static string	TIWABOSS = "TiWaBoss";
	public static string	qia = "qia";
	public static string	nk = "nk";
	public static string	nl = "nl";
	public static string	nm = "nm";
	public static string	np = "np";
	public static string	ࠚ = "ࠚ";
	public static string	ࡃ = "ࡃ";
	public static string	ࡦ = "ࡦ";
	public static string	ࡶ = "ࡶ";
	public static string	ࢃ = "ࢃ";
	public static string	ࣈ = "ࣈ";

	//camera config ids
	public const int	CAMARE_CONFIG_LOBBY = 1;
	public const int	CAMARE_CONFIG_OPENING = 2;
	public const int	CAMERA_FORWARD = 3;
	public const int	CAMERA_HEIGHT = 4;
	public const int	CAMERAPOSITION = 5;

	//scenes (sky boxes 0 to 3) and preload groups
	public const int	PLAY_SCENE = 1;
	public const int	AMBIENT_TYPE_CITY = 1;
	public const int	AMBIENT_TYPE_OCEAN = 2;
	public const int	SCENE_KEY_DESSERT = 3;
	public const int	PLATFORM_MAP_GROUP_CITY = 1;
	public const int	SCENE_GROUP_DESSERT = 3;

	//map types of the map resource table
	public const int	GAME_TYPE_BOSS = 2;
	public const int	MAP_TYPE_SISTER = 3;
	public const int	MAP_TYPE_JUMP = 4;
	public const int	MAP_TYPE_PIG = 5;
	public const int	MapType_Quest = MAP_TYPE_SISTER;
	public const int	MapType_Jump = MAP_TYPE_JUMP;

	//trigger ids: buffs take ItemType ids, other effects EffectID ids
	public const int	TYPE_CONTROL_GOLD = EffectID.effectaddscore;
	public const int	TYPE_CONTROL_MAGIC = EffectID.effectgetflybox;
	public const int	TYPE_HIT_TRAP = EffectID.effecthit;
	public const int	TYPE_JUMP_OBSTACLE = EffectID.effectchangejump;
	public const int	TYPE_NPC_EFFECT = EffectID.effectplayernpcbroken;
	public const int	TYPE_QUEST_ITEM = EffectID.effectquestgetitem;
	/// <summary>
	/// Buff trigger ids take their numbers from ItemType, while the lines above take theirs from
	/// EffectID, so the two sets can overlap in value.
	/// </summary>
	public const int	TYPE_SPEED_EFFECT = ItemType.speedup;
	public const int	TYPE_DOUBLE_EFFECT = ItemType.doubleprice;
	public const int	TYPE_FLY_EFFECT = ItemType.fly;
	public const int	TYPE_IMMMUNE_EFFECT = ItemType.immune;
	public const int	TYPE_INVINCIBLE_WALK_EFFECT = ItemType.invincible;
	public const int	TYPE_MAGNETISM_EFFECT = ItemType.magnet;
	public const int	TYPE_RIDE_EFFECT = ItemType.ride;
	public const int	TYPE_HIGHJUMP_EFFFECT = (int)NpcType.jump;

	//background music, index into the scene's background clips
	public const int	DefaultBackgroundMusic = 0;
	public const int	AUDIO_BATTLEBG = 1;
	public const int	AUDIO_USEBG = 2;

	//sound effects, index into the scene's effect clips
	public const int	SOUND_LOGIN_CLICK = 0;
	public const int	OPEN_WINDOW = 1;
	public const int	DIALOG_COMMON_COOLBUTTON_ON = 2;
	public const int	DialogOpenAudio = 3;
	public const int	CALLPET_AUDIO = 4;
	public const int	SOUND_JUMP = 5;
	public const int	SOUND_JUMP_SPRING = 6;
	public const int	SOUND_SLIDE = 7;
	public const int	SOUND_SWITCH_TRACK = 8;
	public const int	SOUND_DIE = 9;
	public const int	SOUND_OPENING_FX = 10;
	public const int	SOUND_TAKE_OFF_WITH_FLAY = 11;
	public const int	SOUND_TAKE_OFF_WITH_SKATEBOARD = 12;
	public const int	AUDIO_BATTLESTART = 13;
	public const int	AUDIO_DROPSHIELD = 14;
	public const int	AUDIO_HURT = 15;
	public const int	AUDIO_RESULT = 16;
	public const int	AUDIO_OBSTACLE_FLY = 17;
	public const int	AUDIO_OBSTACLE_MAGICBOX = 18;
	public const int	AUDIO_OBSTACLE_NPC = 19;
	public const int	op = 20;
	public const int	oq = 21;
	public const int	ࠍ = 22;
	public const int	ࢁ = 23;
	public const int	taibg = 24;
	//effects played on the layered source
	public const int	LayeredEffectAudio1 = AUDIO_OBSTACLE_FLY;
	public const int	LayeredEffectAudio2 = AUDIO_OBSTACLE_MAGICBOX;
	public const int	LayeredEffectAudio3 = AUDIO_OBSTACLE_NPC;
	public const int	LayeredEffectAudio4 = op;
	public const int	LayeredEffectAudio5 = oq;
}
