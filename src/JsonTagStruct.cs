/*
 * Serializable containers for JSON text: JsonTagStruct groups object JSON strings under one tag,
 * and JsonDataStruct holds a list of tag JSON strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public struct JsonTagStruct
{
    public List<string> listObjJsons;
    public string tag;
    
    /// <summary>
    /// Use this constructor to get a usable list; default(JsonTagStruct) leaves listObjJsons null.
    /// </summary>
    public JsonTagStruct(string tagName)
    {
        this.listObjJsons = new List<string>();
        this.tag = tagName;
    }
}

public class JsonDataStruct
{
    public List<string> listTagsJson;
    public JsonDataStruct()
    {
        this.listTagsJson=new List<string>();
    }
}
