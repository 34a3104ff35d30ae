/*
 * Path lookup over nested Hashtable nodes, where '>' separates keys and a segment after a list is
 * read as an integer index.
 */
using System;
using System.Collections;
using UnityEngine;

public class XMLNode : Hashtable {
  
  public XMLNode() {}

  public XMLNodeList GetNodeList(string path) {      
    return (XMLNodeList)GetObject(path);
  }

  public XMLNode GetNode(string path) {
    return (XMLNode)GetObject(path);
  }

  public string GetValue(string path) {      
      return GetObject(path) as string;
  }

  /// <summary>
  /// For "root&gt;items&gt;0&gt;name", items must be an XMLNodeList, 0 picks its first node, and
  /// name yields that node's value. A path ending at a list returns the list; a scalar met before
  /// the end is logged and returned.
  /// </summary>
  private object GetObject(string path) {      
    string[] parts = path.Split('>');      
    object n = this;
    XMLNodeList l = null;
    bool wait_for_list_index = false;
    for(int i = 0; i < parts.Length; i++) {        
      if(wait_for_list_index) {
        n = ((XMLNode)l[int.Parse(parts[i])]);
        wait_for_list_index = false;
      }
      else {
        object c = ((XMLNode)n)[parts[i]];
        if(c is ArrayList) {
          l = (XMLNodeList)c;
          wait_for_list_index = true;
        }
        else if(c is XMLNode) {
          n = c;
        }
        else {
          if(i != parts.Length-1) {
            string trunc = "";
            for(int j = 0; j <= i; j++) {
              trunc += ">"+parts[j];
            }
            Debug.Log("xml path search truncated. Wanted: "+ path + " got: "+trunc);
          }        
          return c;
        }
      }             
    }   
    if(wait_for_list_index) { return l; }

    return (XMLNode)n;  
  }
}

public class XMLNodeList : ArrayList {}
