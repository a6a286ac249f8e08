/*
 * Holds parsed key-value pairs in a Hashtable; the string constructor leaves the table empty
 * unless the text is a non-empty object. get returns null for absent keys, and put throws on
 * duplicates.
 */
using System.Collections;
using Common;

public class SFJSONObject
{
    public Hashtable hashtable = new Hashtable();

    public SFJSONObject()
    {
    }

    public SFJSONObject(string json)
    {
        JSONTokener tokener = new JSONTokener(json);
        object value = tokener.nextValue();
        if (value is SFJSONObject)
        {
            this.hashtable = ((SFJSONObject)value).hashtable;
        }
    }
    public object get(string key)
    {
        return hashtable[key];
    }

    public void put(string key, object value)
    {
        hashtable.Add(key, value);
    }

}
