/*
 * Keeps the wandering animals and their map positions in memory, backed by AppPlayerPrefs.
 * getInstance creates a singleton object whose Awake loads every animal before getInstance
 * returns. Callers then query animals by cell with getAnimals, and report moves with SavePosition,
 * which updates the shared Animal object and rewrites its saved "cell,last_block" string.
 */
using UnityEngine;

using System.Collections.Generic;


public class AnimalActivity : Activity
{
	/// <summary>
	/// Unity runs Awake during AddComponent, so the list is already filled when getInstance first
	/// returns this.
	/// </summary>
	protected static AnimalActivity _instance;
	private List<Animal> animals = new List<Animal>();
	
	public static AnimalActivity getInstance()
	{
		if(_instance == null) 
		{
			GameObject activity_object = new GameObject ("AnimalActivity");
			_instance = activity_object.AddComponent<AnimalActivity> ();
			ActivityManager.getInstance().register(_instance);
			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		return _instance;
	}
	
	/// <summary>
	/// An activity that is already open or opening is left as it is and still reports success.
	/// </summary>
	public override bool init()
	{
		if(_state == State.OPENED || _state == State.OPENING)
		{
			return true;
		}
		setState = State.OPENED;
		return true;
	}
	
	public override bool finish()
	{
		if(_state == State.CLOSED || _state == State.CLOSING)
		{
			return true;
		}
		setState = State.CLOSED;
		return true;
	}
	
	/// <summary>
	/// Each id keys its own saved entry, so ids must stay unique, and the cell given here is only
	/// used on a first run. Several animals may share a cell: pig 28 and duck 12 both start in cell
	/// 31.
	/// </summary>
	void Awake()
	{
		
		
		setAnimal(0, Animal.Type.MOUSE, 70);	
		setAnimal(1, Animal.Type.MOUSE, 13);	
		setAnimal(2, Animal.Type.MOUSE, 20);	
		setAnimal(3, Animal.Type.MOUSE, 38);	
		setAnimal(4, Animal.Type.MOUSE, 63);	
		setAnimal(5, Animal.Type.MOUSE, 75);	
		setAnimal(6, Animal.Type.MOUSE, 85);	
		setAnimal(7, Animal.Type.MOUSE, 116);	
		
		setAnimal(8, Animal.Type.PIG,   34 );
		setAnimal(9, Animal.Type.PIG,   60 );
		setAnimal(10, Animal.Type.PIG,  81 );
		setAnimal(11, Animal.Type.PIG, 103 );
		
		setAnimal(28, Animal.Type.PIG,  31 );
		
		setAnimal(12, Animal.Type.DUCK,   31 );
		setAnimal(13, Animal.Type.DUCK,   44 );
		setAnimal(14, Animal.Type.DUCK,   49 );
		setAnimal(15, Animal.Type.DUCK,  66 );
		setAnimal(16, Animal.Type.DUCK,  77 );
		setAnimal(17, Animal.Type.DUCK,  92 );	
		setAnimal(18, Animal.Type.DUCK,  99 );	
		setAnimal(19, Animal.Type.DUCK, 118 );	
		
		setAnimal(20, Animal.Type.RABBIT,   16 );
		setAnimal(21, Animal.Type.RABBIT,   29 );
		setAnimal(22, Animal.Type.RABBIT,   45 );
		setAnimal(23, Animal.Type.RABBIT,   55 );
		setAnimal(24, Animal.Type.RABBIT,   79 );
		setAnimal(25,	Animal.Type.RABBIT,   72 );
		setAnimal(26,	Animal.Type.RABBIT,  106 );
		setAnimal(27,	Animal.Type.RABBIT,  110 );

	}
	
	/// <summary>
	/// The list returned is new, but it holds the same Animal objects, so changes made through it
	/// reach the stored list. An empty list means no animal is in that cell.
	/// </summary>
	public List<Animal> getAnimals ( int id_cell )
	{
		List<Animal> animals_orig = new List<Animal> ();
		for( int i=0; i< animals.Count; i++) 
		{
			if ( animals[i].cell == id_cell )
			{
				animals_orig.Add (animals[i]);
			}
		}
		return animals_orig;
	}
	
	void setAnimal( int id, Animal.Type type, int orig_cell_id)
	{
		// On a first run there is no saved string, so the animal starts in its given cell with
		// last_block -1, and that is saved at once. For example, id 3 stores "38,-1". On later
		// runs both numbers are parsed back from the string.
		if ( AppPlayerPrefs.getValue("Animal_"+id+"_location", AppPlayerPrefs.PARAM_TYPE.STRING) == string.Empty)
		{
			animals.Add (new Animal(id, type, orig_cell_id, -1));
			AppPlayerPrefs.recordValue( "Animal_"+id+"_location", orig_cell_id.ToString()+",-1", AppPlayerPrefs.PARAM_TYPE.STRING );
		}
		else
		{
			string location = AppPlayerPrefs.getValue("Animal_"+id+"_location", AppPlayerPrefs.PARAM_TYPE.STRING );
			int id_cell = int.Parse (location.Split(new char[1]{','})[0]);
			int last_block = int.Parse( location.Split(new char[1]{','})[1]);
			animals.Add (new Animal(id, type, id_cell, last_block));
		}
	}
	
	/// <summary>
	/// Looks the animal up by id, so the stored instance is changed even if animal_ref is another
	/// object. Cell 40 and block 2 save "40,2".
	/// </summary>
	public void SavePosition( Animal animal_ref, int _cell, int _last_block )
	{
		Animal animal = getAnimal(animal_ref.id);
		animal.cell = _cell;
		animal.last_block = _last_block;
		AppPlayerPrefs.recordValue("Animal_"+animal_ref.id+"_location",_cell.ToString()+","+_last_block.ToString(), AppPlayerPrefs.PARAM_TYPE.STRING );
	}
	
	public Animal getAnimal ( int id )
	{
		for( int i=0; i< animals.Count; i++) 
		{
			if ( animals[i].id == id )
			{
				return animals[i];
			}
		}
		return null;
	}
	
}
