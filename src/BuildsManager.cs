/*
 * Plain data types for building and wishes: Mat pairs a material key with a count, and Build,
 * Runes, Recipe and Wish group Mat lists under an id, a cell or a name. BuildsManager fills a
 * fixed table of eleven builds in Awake. Each entry gets a fresh list, and each Build's id equals
 * its array index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guarda as informacoes de um build, tipo e quantidade de material necessario
/// </summary>
public struct Mat{
	public string key;
	/// <summary>
	/// Quantity of that material required.
	/// </summary>
	public int number;

	public Mat(string _key, int _number){
		key = _key;
		number = _number;
	}

}

public class Build{
	public int id;
	public List<Mat> materials;

	public Build(int _id, List<Mat> _materials){
		id = _id;
		materials = _materials;
	}

}

/// <summary>
/// Guarda o material necessario para identificar e construir as velhas runas anciãs
/// </summary>
public class Runes{

	public int id_cell;
	public int ANK_id;
	public List<Mat> structures;

	public Runes(int _id_cell, int _ANK_id ,List<Mat> _structures){
		id_cell = _id_cell;
		ANK_id = _ANK_id;
		structures = _structures;
	}

}

public class Recipe{
	public string name;
	public int n_levels;
	/// <summary>
	/// One material list per level.
	/// </summary>
	public List<Mat>[] materials;

	public Recipe(string _name, List<Mat>[] _materials){
		name = _name;
		// The caller's array is stored as given, because arrays are references, so n_levels
		// matches its length and later changes by the caller show up here.
		n_levels = _materials.Length;
		materials = new List<Mat>[n_levels];
		materials = _materials;
	}

}

public class Wish{

	public int id_wish;
	public string key;
	public string reward_key;
	public int reward_count;
	public int n_objective;

	public Wish(int _id_wish, string _key, int _n_objective = 1, string _reward_key = "Crystal"){
		id_wish = _id_wish;
		key = _key;
		n_objective = _n_objective;
		reward_key = _reward_key;
		// The reward grows with the wish id: wish 0 gives 1 and wish 4 gives 5 of reward_key,
		// which is "Crystal" unless another key is given.
		reward_count = id_wish + 1;
	}

}

public class BuildsManager : MonoBehaviour {

	/// <summary>
	/// NonSerialized keeps Unity from saving this array or showing it in the Inspector; its entries
	/// exist only after Awake has run.
	/// </summary>
	[System.NonSerialized]
	public Build[] builds = new Build[11];

	void Awake(){

		// Each build gets a new list; reusing a single list would make builds share materials.
		List<Mat> list = new List<Mat>();
		list.Add(new Mat("WOOD", 5));
		list.Add(new Mat("ROPE", 1));
		builds[0] = new Build(0, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 3));
		builds[1] = new Build(1, list);

		list = new List<Mat>();
		list.Add(new Mat("STONE", 5));
		builds[2] = new Build(2, list);

		list = new List<Mat>();
		list.Add(new Mat("STONE", 3));
		builds[3] = new Build(3, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 2));
		list.Add(new Mat("STONE", 4));
		builds[4] = new Build(4, list);

		list = new List<Mat>();
		list.Add(new Mat("STONE", 15));
		list.Add(new Mat("METAL", 1));
		builds[5] = new Build(5, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 3));
		builds[6] = new Build(6, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 2));
		builds[7] = new Build(7, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 5));
		list.Add(new Mat("STONE", 5));
		// Build 8 is the only one that needs CAULDRON.
		list.Add(new Mat("CAULDRON", 2));
		builds[8] = new Build(8, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 8));
		list.Add(new Mat("STONE", 10));
		list.Add(new Mat("METAL", 8));
		builds[9] = new Build(9, list);

		list = new List<Mat>();
		list.Add(new Mat("WOOD", 10));
		builds[10] = new Build(10, list);
	}

	void Start(){

	}
}
