/*
 * Shared game enums covering slot numbers, area types, death and jump kinds, NPC item types and
 * game steps.
 */
using UnityEngine;

public enum SlotType
{
    /// <summary>
    /// slot1 starts at 1, so slot2 is 2 and slot3 is 3.
    /// </summary>
    slot1 = 1,
    slot2,
    slot3,
};

public enum AoIType
{
    mainPlatform = 0,
    obstacle,
    platform,
    ground,
};

public enum DeadType
{
    type_normal = 0,
    type_drop,
};

public enum JumpType
{
    jump_type_normal = 0,
    jump_type_high1,
    jump_type_high2,
};

public enum NpcType
{
    none = 0,
    obstacle = 1,
    gold = 2,
    magnet = 3,
    shield = 4,
    jump = 5,
    god = 6,
    addSpeed = 7,
    ride = 8,
    doubleGold = 9,
    fly = 10,
    truck = 11,
    chest = 12,
    bomb = 13,
    boss = 14,
    /// <summary>
    /// Codes skip from 14 to 18 and later jump to 50, 98 and 99, so they cannot be treated as a
    /// contiguous range.
    /// </summary>
    jinDouYun = 18,
    bigJump = 19,
    portal = 20,
    BigGold = 21,
    ShengChengLei = 50,
    enterBox = 98,
    checkPoint = 99,
};

/* 对象类型枚举*/
public enum ObjectType
{
	/// <summary>
	/// Despite the enum's name, its members are game step values.
	/// </summary>
	GAMESTEP_NONE = 0,
	GAMESTEP_LOGIN = 1, // 游戏登录步骤
	GAMESTEP_ROLESELECT = 2,// 游戏角色选择
	GAMESTEP_PLAY = 3, // 游戏进行步骤
	GAMESTEP_SPLASH = 4, // 游戏splash阶段
};
