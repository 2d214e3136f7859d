/*
 * A config row with an ID key, a Name and a Content. Only Content gets its newline markers
 * converted after loading.
 */
using UnityEngine;
using System;
namespace Assets.Config
{
    [Serializable]
    public class TestConfigData : ConfigDataBase
    {
    	public uint ID;
    	public string Name;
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
