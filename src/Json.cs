/*
 * Minimal JSON reader that builds nested Hashtables and ArrayLists, keeping every scalar as a
 * string. It skips the first and last characters of the input, treating them as the outer braces.
 * It tracks the enclosing containers on a stack, so each closing bracket restores the parent.
 */
using System.Collections;
using UnityEngine;

public class JSON : MonoBehaviour
{
	public static Hashtable ParseJSON(string json){
		
		Hashtable hash = new Hashtable();
		ArrayList stack = new ArrayList();
		ArrayList list = new ArrayList();
		
		char aspas = "\""[0];
		bool em_string = false;
		bool last_was_str = false;
		string str = "";
		string key = "";
		bool list_mode = false;
		
		for(int i = 1;i < json.Length-1;i++){
			char c = json[i];
			if(c == aspas){
				if(em_string){
					em_string = false;
					last_was_str = true;
				} else {
					em_string = true;
					str = "";
				}
			} else if(em_string){
				str+=c;
				
			} else if(c == "{"[0]){
				// An object inside an array is appended to the current list, and the list is
				// pushed so it is restored at the closing brace.
				if(list_mode){
					hash = new Hashtable();
					list.Add(hash);
					stack.Add(list);
					list_mode = false;
					
				} else {
					hash[key] = new Hashtable();
					stack.Add(hash);
					hash = (Hashtable)hash[key];
					key="";
				}
				
			} else if(c == "["[0]){
				if(list_mode){
					list.Add(new ArrayList());
					stack.Add(list);
					list = (ArrayList)list[list.Count-1];
				} else {
					list = new ArrayList();
					stack.Add(hash);
					hash[key] = list;
					key="";
				}
				list_mode=true;
				
			}
			
			else if(c == "]"[0] || c == "}"[0]){
				
				if(last_was_str || str != ""){
					
					if(list_mode){
						list.Add (str);
					} else {
						hash[key] = str;
						key = "";
					}
					last_was_str = false;
					str = "";
					
				}
				
				object o = stack[stack.Count-1];
				stack.RemoveAt(stack.Count-1);
				
				if(o is Hashtable){
					hash = (Hashtable)o;
					list_mode = false;
					
				}else{ 
					list = (ArrayList)o;
					list_mode = true;
				}
			} else if(c == ":"[0]){
				// Text collected so far becomes the key for the next value.
				key = str;
				last_was_str=false;
				str="";
				
			} else if(c == ","[0]){
				if(last_was_str || str != ""){
					
					if(list_mode){
						list.Add (str);
					} else {
						hash[key] = str;
						key="";
					}
					last_was_str=false;
					str="";
				}
				
			} else {
				str += c;
			}
		}
		
		// Commits the last pending value, since the final closing brace was skipped; for {"a":"1"}
		// this stores hash["a"] = "1".
		if(last_was_str || str != ""){
			if(list_mode){
				list.Add (str);
			} else {
				hash[key] = str;
				key="";
			}
			last_was_str=false;
		}
		return hash;
	}
}
