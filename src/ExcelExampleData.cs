/*
 * One row of the ExcelExample sheet.
 */
using System;

[Serializable]
public class ExcelExampleData
{
}
