/*
 * One row of the guide trigger table: its public fields are filled from same-named CSV columns,
 * and key returns ID, so the table is keyed by ID.
 */
using System;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class GuideTriggerTemplate
{
	public int ID;
	public int OnCondition;
	public int OnConditionParam1;
	public string OnConditionParam2;
    public int OffCondition;
	public int OffConditionParam1;
	public string OffConditionParam2;
    public int NextID;
    public int PosX;
    public int PosY;

	public int Action;
	public int ActionParam1;
	public string ActionParam2;

	public int key
	{
		get { return ID; }
	}
}
