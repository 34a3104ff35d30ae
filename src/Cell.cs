using UnityEngine;

[System.Serializable]
public class Cell{

	public int id;
	public int SIZE = Params.CELL_SIZE;
	/// <summary>
	/// Each per-tile array is flattened to CELL_SIZE squared entries and indexed by tile index.
	/// </summary>
	public int[] h = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] vegetation = new int[Params.CELL_SIZE * Params.CELL_SIZE];

	// 0 - nada
	public int[] structure = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] decoration = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] rocks = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] water_level = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] harvest = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] harvest_time = new int[Params.CELL_SIZE * Params.CELL_SIZE];

	public bool b_enemy;

	public long last_time_visited;

	public float lushness; // 1 verdejante
	public float rockiness; //1 rochoso
	public float water; // 1 aquatico
	public float altitude; // 1 alto

	// marca as saidas que esta célula possui
	public int[] outputs = new int[4]{-1, -1, -1, -1};

	// contrutor com os parametros da célula \o/
	public Cell(int _id){
		id = _id;
		defineCell ();
	}

	public Cell(){
		id = 0;
		defineCell ();
	}



	// --------------------------------------------
	// cria a célula com os valores iniciais
	private void defineCell(){
		// a flat, empty cell: ground at height 2 and nothing (-1) on it; the exits stay -1
		for(int i = 0; i < h.Length; i++){
			h[i] = 2;
			vegetation[i] = structure[i] = decoration[i] = rocks[i] = water_level[i] = harvest[i] = -1;
		}
	}

	public bool checkOutput(int id){
		for(int i =0; i < outputs.Length; i++){
			if(id == outputs[i]){
				return true;
			}
		}
		return false;
	}

	public int getOutPutDirection(int id){
		for(int i =0; i < outputs.Length; i++){
			if(id == outputs[i]){
				return i;
			}
		}
		// Returns 0 both for the first direction and when no exit matches, so call checkOutput
		// first.
		return 0;
	}

	public bool isWaterBlock(int idx){
		// A water_level of -1 marks dry land; any other value counts as water.
		if(water_level[idx] != -1){
			return true;
		}
		
		return false;
	}
	
} // end script
