/*
 * Keeps one half-transparent, half-scale sprite marker, built hidden on the first Init;
 * SetPosition moves and shows it, Clear hides it.
 */
using UnityEngine;

namespace GameLogic
{
    public class DrawDownPos : MonoBehaviour
    {
        static DrawDownPos _ins;  //单例

        public static DrawDownPos Init()
        {//初始化
            if (_ins == null)
            {
                GameObject go = new GameObject("startPoint");
                _ins = go.AddComponent<DrawDownPos>();

                var render = go.AddComponent<SpriteRenderer>();
                render.sprite = Resources.Load<Sprite>("Image/startPoint");
                render.color = new Color(1, 1, 1, 0.5f);

                // The main camera's rotation is copied once here, so the marker does not follow
                // later camera turns.
                go.transform.eulerAngles = Camera.main.transform.eulerAngles;
                go.transform.localScale = Vector3.one * 0.5f;

                go.SetActive(false);
            }
            return _ins;
        }


        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;

            gameObject.SetActive(true);
        }

        public void Clear()
        {
            gameObject.SetActive(false);
        }
    }
}
