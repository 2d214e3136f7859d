/*
 * A config row of text keyed by ID. After deserialization, written newline markers in Content are
 * turned into real line breaks.
 */
using UnityEngine;
using System;
namespace Assets.Config
{
    [Serializable]
    public class ConstStringData : ConfigDataBase
    {
    	public uint ID;
    	public string Content;
    	
    	public override uint Key()
    	{
    		return ID;
    	}

        public override void DeserializeMember()
        {
            base.DeserializeMember();
            Content = ConfigParse.ReplaceNewLineSymbol(Content);
        }
    }
}
