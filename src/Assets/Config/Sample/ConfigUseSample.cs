/*
 * Loads two tables at Start through ConfigLoadTool, logs every TestConfigData row, and then looks
 * one row up by its key.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets;
using Assets.Config;

namespace Assets.Config.Sample
{
    public class ConfigUseSample : MonoBehaviour {
        public ConstStringDataConfig ConstStringData;
        public TestConfigDataConfig TestConfigData;

        void Start () {
            LoadConfig();
        }
	
        public void LoadConfig()
        {
            ConstStringData = ConfigLoadTool.LoadConfig<ConstStringDataConfig, ConstStringData>();
            TestConfigData = ConfigLoadTool.LoadConfig<TestConfigDataConfig, TestConfigData>();

            List<TestConfigData> testConfigDataList = TestConfigData.GetDataList();

            for (int i = 0; i < testConfigDataList.Count; i++)
            {
                Debug.Log(testConfigDataList[i].ID + " " + testConfigDataList[i].Content + "  " + testConfigDataList[i].Name);
            }
            // Looks up the first listed row by its own ID, which returns that same row. An empty
            // table makes the [0] index throw.
            TestConfigData data = TestConfigData.GetData(testConfigDataList[0].ID);
            Debug.Log(data.ID + " " + data.Content + " " + data.Name);
        }
    }
}
