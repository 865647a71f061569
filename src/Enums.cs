// The game's enums.
public enum GAME_MODE { ADVENTURE, ENDLESS, TRYFREE, NORMAL = ADVENTURE }

public enum GAMEPLAY_STATE { NONE, PREGAME, PLAYING, PAUSE, POSTGAME }

/// <summary>
/// Melee is another name for MELEE, value 0.
/// </summary>
public enum WEAPON_TYPE { MELEE, RANGED, Melee = MELEE }

public enum GUN_TYPE { NORMAL, SHOTGUN, FLAME, LASER }

public enum DAILY_MISSION { GET_ENDLESS_HIGHSCORE, PLAY_ENDLESS, KILL_CAMPAIGN_MODE }

/// <summary>
/// Numbering starts at 1, so Brown is 2 and each later costume counts up by one.
/// </summary>
public enum PLAYER_COSTUME { Green = 1, Brown, BatMan, Mentor, Lux, Naruto, Ultraman, Tony, Hulk, Wolverine, Popeye, Deadpool, Hientuong }

/// <summary>
/// Only member, fixed at 2.
/// </summary>
public enum TUTORIAL_STEP { Endlessmode = 2 }

/// <summary>
/// Only member, fixed at 100000.
/// </summary>
public enum AttackType { SpecialKill = 100000 }

public enum SUPPLY_TYPE { BOOSTER, WEAPON }

public enum SLOT_TYPE { COIN, HEALTH, SHIELD, BUFF, WEAPON, ALLBOOSTER }

public enum AI_MOVEMENT_STATE { IDLE, PATROL, TO_TARGET, EVADE }

public enum AI_INTERACT_STATE { NONE }
