/*
 * Saves, loads and seeds the XML files that hold each map cell's data, one file per cell in the
 * persistent data folder, such as Cell7.xml for cell 7. Saves run as coroutines kept in turn by
 * b_saving_cell. Copies of the shipped cell files from streaming assets run one at a time, guarded
 * by copying_file, and num_files counts down as each copy finishes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using XMLSafeSave;


public class DataActivity : Activity 
{
	protected static DataActivity _instance;
	
	XmlDataStorage<Cell> cellDataStorage;
	bool b_saving_cell = false;
	public bool copying_file = false;
	
	List<string> file_names = new List<string>();
	public int num_files = 144;
	
	public static DataActivity getInstance() {
		if( _instance == null ) {
			GameObject data_activity = new GameObject("DataActivity");
			_instance = data_activity.AddComponent<DataActivity>();
			
			ActivityManager.getInstance().register( _instance );
			
			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList( _instance );
		}
		return _instance;
	}
	
	public override bool init() {
		if( _state == State.OPENED ) return false;
		
		setState = State.OPENED;
		return true;
	}
	
	public override bool finish() {
		if( _state == State.CLOSED || _state == State.CLOSING ) return false;
		
		setState = State.CLOSED;
		return true;
	}
	
	void Awake() {
		cellDataStorage = new XmlDataStorage<Cell>();
	}
	
	public void SaveCell( Cell cell ) {
		StartCoroutine( SaveCellCoroutine( cell ) );
	}
	
	/// <summary>
	/// Waits until no other save is running, then holds the flag for one more second after writing.
	/// Saves started close together are therefore written in turn.
	/// </summary>
	IEnumerator SaveCellCoroutine (Cell cell) 
	{
		while (b_saving_cell) 
		{
			yield return new WaitForEndOfFrame();
		}
		b_saving_cell = true;
		cellDataStorage.Save(cell,Application.persistentDataPath+"/Cell"+cell.id+".xml", false);
		yield return new WaitForSeconds(1f);
		b_saving_cell = false;
	}
	
	/// <summary>
	/// A missing file gives a fresh Cell for that id and queues its save, so the file may not exist
	/// yet when this returns.
	/// </summary>
	public Cell LoadCell( int id_cell) {
		FileInfo fileInfo = new FileInfo(Application.persistentDataPath+"/Cell"+id_cell+".xml");
		if (!fileInfo.Exists)
		{
			Cell cell = new Cell(id_cell);
			SaveCell(cell);
			return cell;
		}
		else
		{
			return cellDataStorage.Load(Application.persistentDataPath+"/Cell"+id_cell+".xml", false);
		}
	}
	
	public void copyOneCell(int id_cell)
	{
		string path = Path.Combine (Application.streamingAssetsPath, "Cell"+id_cell+".xml");
		StartCoroutine (CopyCoroutine( path, "Cell"+id_cell+".xml") );
	}
	
	/// <summary>
	/// WWW reads the source because on Android streaming assets sit inside the package, where File
	/// cannot open them. The text is written as ASCII, so any non-ASCII character is stored as '?'.
	/// A source that cannot be read writes nothing and leaves the file as it was.
	/// </summary>
	IEnumerator CopyCoroutine( string fromPath, string filename )
	{	
		copying_file = true;
		WWW reader = new WWW(fromPath);
		yield return reader;
		
		if (string.IsNullOrEmpty(reader.error))
		{
			if(File.Exists(Application.persistentDataPath + "/"+filename))
			{
				File.Delete(Application.persistentDataPath + "/"+filename);
			}
			
			yield return new WaitForEndOfFrame();
			string realContent = reader.text;
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Encoding.ASCII.GetBytes(realContent));
		}
		reader.Dispose();
		// Counts down by one for each finished copy and stops at zero.
		num_files --;
		if ( num_files < 0 ) num_files = 0;
		copying_file = false;
	}
	
	public void copyIniFiles()
	{
		StartCoroutine (copyFilesCoroutine ());
	}	
	
	IEnumerator copyFilesCoroutine()
	{
		
		for ( int i = file_names.Count; i < num_files; i++ )
		{
			file_names.Add("Cell"+i+".xml");
		}
		num_files = file_names.Count; 
		for ( int j = 0; j < file_names.Count; j++ )
		{
			string fromPath = Path.Combine (Application.streamingAssetsPath, file_names[j]);
			// StartCoroutine runs CopyCoroutine up to its first yield at once. copying_file is
			// therefore already true when the loop below checks it, and each copy finishes before
			// the next starts.
			StartCoroutine (CopyCoroutine( fromPath, file_names[j]) );
			while ( copying_file )
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	public void deleteFiles()
	{
		for ( int i = file_names.Count; i < num_files; i++ )
		{
			file_names.Add("Cell"+i+".xml");
		}
		for ( int j = 0; j < file_names.Count; j++ )
		{
			if(File.Exists(Application.persistentDataPath + "/"+file_names[j]))
			{
				File.Delete(Application.persistentDataPath + "/"+file_names[j]);
			}
		}
	}
}
