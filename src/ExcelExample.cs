/*
 * ScriptableObject holding an array of ExcelExampleData rows with hidden sheet and worksheet
 * names. OnEnable turns a null array into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class ExcelExample : ScriptableObject
{
    public ExcelExampleData[] dataArray;

    [SerializeField]
    [HideInInspector]
    public string SheetName = string.Empty;

    [SerializeField]
    [HideInInspector]
    public string WorksheetName = string.Empty;

    void OnEnable()
    {
        if(dataArray == null)
        {
            dataArray = new ExcelExampleData[0];
        }
    }

}
