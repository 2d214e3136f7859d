/*
 * Turns a binary-serialized table, read from a Resources text asset or from a given stream, into a
 * ConfigBase subclass. It then lets every row post-process its fields through
 * DeserializeDataMember.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace Assets.Config
{
    public class ConfigLoadTool {

        public static T LoadConfig<T,F>() where T : ConfigBase<F> where F : ConfigDataBase
        {
            string configName = typeof(F).ToString();
            // Strips the namespace from the row type name, so Assets.Config.TestConfigData becomes
            // TestConfigData and the path becomes Config/TestConfigData.
            int index = configName.LastIndexOf('.');
            configName = configName.Substring(index + 1);
            string path = string.Format(ConfigConst.ConfigLoadPath, configName);

            IFormatter binaryFormatter = new BinaryFormatter();

            Stream stream = null;

            TextAsset textAsset = Resources.Load<TextAsset> (path );
            // If no asset exists at that path, textAsset is null and reading its bytes throws.
            stream = new MemoryStream(textAsset.bytes);                
            
            T config = (T)binaryFormatter.Deserialize(stream);

            stream.Close();

            config.DeserializeDataMember();

            

            return config;
        }


        /// <summary>
        /// 根据不同的数据流序列实例化表格对象
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static T LoadConfig<T, F>(Stream stream ) where T : ConfigBase<F> where F : ConfigDataBase
        {
            if (stream == null) return null;

            IFormatter binaryFormatter = new BinaryFormatter();

            T config = (T)binaryFormatter.Deserialize(stream);

            // The stream passed in is closed here, so the caller cannot reuse it.
            stream.Close();

            config.DeserializeDataMember();
            
            return config;
        }

        

    }
}
