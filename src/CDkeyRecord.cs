/*
 * Holds one redeemed CD-key as three ints and persists it through ISerializable. A "__VER__" entry
 * is written ahead of the fields, and RoleDataManager keeps a list of these records under its
 * CDKEYRECORD key.
 */
using UnityEngine;

[System.Serializable]
public class CDkeyRecord : System.Runtime.Serialization.ISerializable
{
    //声明构造函数
    public CDkeyRecord() { }
    public static int VERSION = 1;
    public int CDtype = -1;
    public int CodeBase2 = 0;
    public int CodeBase3 = 0;

    //声明反序列化器
    public CDkeyRecord(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        int ver = info.GetInt32("__VER__");
        CDtype = info.GetInt32("CDtype");
        CodeBase2 = info.GetInt32("CodeBase2");
        CodeBase3 = info.GetInt32("CodeBase3");
    }
    //进行序列化动作
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("__VER__", VERSION);
        info.AddValue("CDtype", CDtype);
        info.AddValue("CodeBase2", CodeBase2);
        info.AddValue("CodeBase3", CodeBase3);
    }

    /// <summary>
    /// Compares all three ints field by field, so two records are equal only when type and both
    /// code parts match. A null r throws NullReferenceException.
    /// </summary>
    public bool IsEqual(CDkeyRecord r)
    {
        return (this.CDtype == r.CDtype && this.CodeBase2 == r.CodeBase2 && this.CodeBase3 == r.CodeBase3);
    }
}
