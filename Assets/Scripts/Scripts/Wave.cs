/*
 * Serializable inspector data: an objective's type, target count, score multiplier and localized
 * text ID, and a wave's bird kinds, probabilities, shot target, gold birds, spawn interval and
 * speed multiplier.
 */
using UnityEngine;
using System;

[Serializable]
public class sObjective {
	/// <summary>
	/// Unity serializes enum fields by number, so changing a value changes what existing assets
	/// mean.
	/// </summary>
	public enum ObjectiveTypes{
		BIRDS_TOTAL = 0,
		BIRDS_IN_ROW = 1,
		KEBAB_X = 2,
		KEBABS_IN_ROW = 3,
		SCORE = 4,
		COINS = 5,
		SHOP_UPGRADES = 6,
		ENTER_FURY = 7,
		TIME_IN_FURY = 8,
		FALLING_ARROW = 9,
		SHOP_CHARACTER = 10,
		COLLECT_ARROWS = 11,
		WAVE_NO_GOLD = 12,
		UPGRADE_ARROWS = 13,
		KILL_SPEED = 14,
		KILL_FROZEN = 15,
		FURY_RAIN = 16,
		SHOP_UPGRADES_4 = 17,
		SHOP_CHARACTER_3 = 18,
		SHOP_CHARACTER_ALL = 19,
		FROZEN_SKULL = 20,
		USE_SPEED = 21,
	}

	public string 	_ObjectiveTextID;
	public string Objective1;
	public ObjectiveTypes ToDo = ObjectiveTypes.BIRDS_TOTAL;
	public int HowManyToDo;
	public int ScoreMultiplier = 1;

	public string GetTextObjective () { return LocalizationManager.singleton.GetText(_ObjectiveTextID); }
}

[Serializable]
public class sWave {
	public Kontener[]	BirdType;
	public float[]		BirdProb;
	public int			BirdsToShoot;
	public Kontener		_GoldBirds;
	public float CzasSpawnowania = 1f;
	public float		_BirdsSpeedMultiplier = 1.0f;
}
