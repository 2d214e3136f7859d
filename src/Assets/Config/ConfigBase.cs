/*
 * Keeps a config table as rows of type T keyed by each row's Key(). The rows come from AddData or
 * from binary deserialization, and DeserializeDataMember post-processes them once loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Assets.Config
{
   [Serializable]
   public abstract class ConfigBase<T> where T : ConfigDataBase
   {
       /// 这里只是为了加速查找数据  没必要序列化
       [NonSerialized]
       protected List<T> _list;

       /// <summary>
       ///  直接读表的话之能乖乖的定义成字段不然反序列化不出来
       ///  想了好久才改成这样
       /// </summary>
       protected Dictionary<uint, T> m_Datas = new Dictionary<uint, T>();
   
   
       public void AddData(T Data)
       {
           if (Data == null) {
               return;
           }
           // A null row is ignored. A row whose key is already present is dropped, so the first
           // row added for a key wins.
           if (!m_Datas.ContainsKey(Data.Key()))
           {
               m_Datas.Add(Data.Key(), Data);
           }
       }
       
       public T GetData(uint key)
       {
           if (m_Datas.ContainsKey(key))
           {
               return m_Datas[key];
           }
           // A missing key only logs and returns null, so callers must handle null.
           Debug.LogError(string.Format("can't find {0} data by key = {1}", ToString(), key));
           return null;
       }

       public List<T> GetDataList() {

            if (_list == null)
            {
                _list = new List<T>(m_Datas.Values);
            }
            return _list;
        }

       /// <summary>
       /// 反序列化部分
       /// </summary>
       public void DeserializeDataMember() {

           foreach (T data in m_Datas.Values)
           {
               data.DeserializeMember();
           }
       }
   }
}
