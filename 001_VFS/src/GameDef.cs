using UnityEngine;

public class GameDef
{
	//layer
	public const int	LAYER_BIAN_MIN_OR_BIAN_STAND	= 8;
	public const int	LAYER_HIT_BOX_MIN	= 9;
	public const int	LAYER_FLOWER = 10;
	public const int	LAYER_TERRAIN = 11;
	
	/// <summary>
	/// 方向
	/// </summary>
	public const int	DIRECTION_N	= 0;
	
	public const int	DIRECTION_W = -1;

	public const int	ZHIZHEN_TYPE_INVALID  = 0;
	public const int	ZHIZHEN_TYPE_ENTERBOX = 1;
	public const int	ZHIZHEN_TYPE_DEATHBOX = 2;
	
	public const int	DEPTH_FRONT = 20;
	public const int	DEPTH_TOP = 21;
	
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
	
	public const int	BUFF_TYPE_01 = 1;
	public const int	BUFF_TYPE_02 = 2;
	public const int	BUFF_TYPE_03 = 3;
	public const int	BUFF_TYPE_04 = 4;
	public const int	BUFF_TYPE_05 = 5;
	public const int	BUFF_TYPE_06 = 6;
	public const int	BUFF_TYPE_07 = 7;
	
	public const int	OPTION_C = 3;
	public const int	OPTION_A = 1;
	public const int	OPTION_D = 4;
	public const int	OPTION_B = 2;
	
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
	
	public const int	REWARD_TYPE_01 = 1;
	public const int	REWARD_TYPE_02 = 2;
	public const int	REWARD_TYPE_03 = 3;
	public const int	REWARD_TYPE_04 = 4;
	public const int	REWARD_TYPE_05 = 5;
	public const int	REWARD_TYPE_06 = 6;
	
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
	
	public static int	SCENE_INDEX_01	= 1;
	
	public static int	SCENE_INDEX_02	= 2;
	
	public static int	SCENE_INDEX_03	= 3;
	
	public static string SKYBOX_01 = "media/Scene/SkyBox/SkyBox_01.dat";
	
	public static string SKYBOX_02 = "media/Scene/SkyBox/SkyBox_02.dat";
	
	public static string SKYBOX_03 = "media/Scene/SkyBox/SkyBox_03.dat";
	
	public static string SKYBOX_BEGIN = "media/Scene/SkyBox/SkyBox_00.dat"; 
	
	//常用uiid
	public static int	RECT_INDEX_BUTTONSTART	= 1;
	
	public static int	RECT_INDEX_GIFTCOUNT	= 2;
	
	public static int	RECT_INDEX_SETTING	= 3;
	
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
}
