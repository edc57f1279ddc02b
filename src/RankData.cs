/*
 * Serializable record holding a name, level, highest scene level and guns list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class RankData
{
	public string name;
	public int level;
	public int maxSceneLevel;
	public List<int> guns = new List<int>();
}
