/*
 * Gives one shared TextFormatter behind three overloads that turn an argument array or a single
 * string into the List the formatter takes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormatString
{
	private TextFormatter formatter = new TextFormatter();

	static FormatString _instance = null;

	static public FormatString Instance()
	{
		if( _instance == null )
		{
			_instance = new FormatString();
		}
		
		return _instance;
	}


	public string Format( string content, List<string> arg )
	{
		return formatter.Format( content, arg );
	}

	public string Format( string content, string[] strArg )
	{
		// Copies each element in order; an empty array yields an empty list, and a null array
		// throws on Length.
		List<string> arg = new List<string>();
		for( int i = 0; i < strArg.Length; ++i )
		{
			arg.Add( strArg[i] );
		}

		return formatter.Format( content, arg );
	}

	public string Format(string content, string strArg)
	{
		List<string> arg = new List<string>();
		arg.Add( strArg );

		return formatter.Format(content, arg);
	}

}
