/*
 * Demonstrates every Serialize form. One UI_Form table, read from Test/UI_Form.csv relative to the
 * working directory, fills five containers whose counts are logged. It runs from Start in Unity or
 * from Main.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DataSheet
{
    class Test : MonoBehaviour
    {
        void Start()
        {
            Run();
        }

        static void Main(string[] args)
        {
            Run();
        }

        static void Run()
        {
            CSVFile csv = new CSVFile();
            csv.LoadFromFile("Test/UI_Form.csv");
            csv.ParseHeader();

            List<UI_Form> forms1 = new List<UI_Form>();
            List<string> forms2 = new List<string>();
            Dictionary<string, UI_Form> forms3 = new Dictionary<string, UI_Form>();
            Dictionary<string, UI_Form> forms4 = new Dictionary<string, UI_Form>();
            Dictionary<string, string> forms5 = new Dictionary<string, string>();
            csv.Serialize<UI_Form>(forms1);
            // Rows are built as UI_Form, but only each InformationName string is stored.
            csv.Serialize(forms2, SerializeInfo.ValueOf<UI_Form>("InformationName"));
            // With no info, keys come from the key property, which returns Name, so forms3 and
            // forms4 end up keyed alike.
            csv.Serialize(forms3);
            // A null value name stores the whole row, keyed by the Name field.
            csv.Serialize(forms4, SerializeInfo.KeyValueOf<UI_Form>("Name", null));
            csv.Serialize(forms5, SerializeInfo.KeyValueOf<UI_Form>("Name", "InformationName"));

            Debug.Log(forms1.Count);
            Debug.Log(forms2.Count);
            Debug.Log(forms3.Count);
            Debug.Log(forms4.Count);
            Debug.Log(forms5.Count);
        }
    }

    class UI_Form
    {
        /// <summary>
        /// Read by DictionaryInserter when no key field is given.
        /// </summary>
        public string key { get { return Name; } }

        public string Name;
        public string ResourceName;
        public string InformationName;
        public int DisplayType;
        public int DisplayLevel;
        public int FollowedFormName;
        public int ManageType;
        public int DragType;
        public int PositionX;
        public int XAligningType;
        public int PositionY;
        public int YAligningType;
        public int DrawMode;
        public float ScaleFactor = 1.0f;
        public int ShowAudioID;
        public int CloseAudioID;
        public string Remark;
    }
}
