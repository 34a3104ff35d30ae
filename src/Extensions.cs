/*
 * Transform and string helpers: name searches over a child hierarchy, a substring test that takes
 * a comparison option, and a formatter that turns #-delimited spans into color-tagged text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions {
    public static void SetLocalPosY(this Transform trans, float y ) {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    /// <summary>
    /// Depth-first, pre-order search that also tests the target itself; returns the first match or
    /// null.
    /// </summary>
    public static Transform FindChildByName(this Transform target, string name) {
        if( target.name == name ){
            return target;
        }
        
        for (int i = 0; i < target.childCount; i++) {
            Transform result = FindChildByName(target.GetChild(i), name);
            if (result != null){
                return result;
            }
        }
        return null;
    }



	/// <summary>
	/// Same traversal as FindChildByName but matches by prefix, so "Btn" finds "Btn_Play".
	/// </summary>
	public static Transform FindChildStartingWith(this Transform target, string startsWith) {
		if( target.name.StartsWith(startsWith) ){
			return target;
		}

		for (int i = 0; i < target.childCount; i++) {
			Transform result = FindChildStartingWith(target.GetChild(i), startsWith);
			if (result != null){
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Only direct children are examined, unlike the recursive single-result searches above; an
	/// empty list means no match.
	/// </summary>
	public static List<Transform> FindChildsStartingWith(this Transform target, string startsWith) {
		List<Transform> childs = new List<Transform>();
		for (int i = 0; i < target.childCount; i++) {
			Transform child = target.GetChild(i);
			if( child.name.StartsWith(startsWith) ){
				childs.Add(child);
			}
			
		}
		return childs;
	}

	public static List<Transform> FindChildsContains(this Transform target, string containsName) {
		List<Transform> childs = new List<Transform>();
		for (int i = 0; i < target.childCount; i++) {
			Transform child = target.GetChild(i);
			if( child.name.Contains(containsName) ){
				childs.Add(child);
			}
			
		}
		return childs;
	}

    /// <summary>
    /// Overload taking a StringComparison; with StringComparison.OrdinalIgnoreCase, "Ab" contains
    /// "ab".
    /// </summary>
    public static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        return source.IndexOf(toCheck, comp) >= 0;
    }


    /// <summary>
    /// Each # is dropped and alternately opens a [hl_color] tag or closes it with [-]; for example
    /// "a #b# c" becomes "a [00c2d4]b[-] c". An odd number of # leaves the last tag open.
    /// </summary>
    public static string ImportantCharactersFormat(this string source, string hl_color = "00c2d4"){

        bool start = false;

        char[] chars = source.ToCharArray();
        string result = string.Empty;

        for( int i=0; i < chars.Length; i++){
            if( chars[i] == "#".ToCharArray()[0] ){

                if( !start ){
                    start = true;
                    result += "[" + hl_color + "]";
                }else{
                    start = false;
                    result += "[-]";
                }

            }else{
                result += chars[i];
            }
           
        }

        return result;

    }


}
