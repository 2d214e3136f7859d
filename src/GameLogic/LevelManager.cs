/*
 * Runs the level cycle. Initialize sets up the ID handler and the preloader. LoadLevel obtains and
 * positions a level root, and StartLevel sets the ball count and begins play. A ball ends in
 * Update once every target and the player have stopped. Targets register into LevelTargets, and
 * the level completes when the distinct hit count reaches the registered count; it fails when no
 * balls remain. A succeeded level builds the next root ahead of time, and LoadLevel reuses it when
 * its ID matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLogic.Config;
using GameLogic.Prop;

namespace GameLogic
{
    public class LevelManager : MonoSingleton<LevelManager>
    {
		/// <summary>
		/// When true, both CurLevel and CurLvSourceID come from the LevelID field, bypassing the
		/// saved level and the ID handler.
		/// </summary>
		public bool UseThisLvID;
		public LevelID LevelID;
        /// <summary>
        /// Scene height limit in world units; the ball and the targets leave play past it.
        /// </summary>
        public const float SceneLimitY = 10;

        public System.Action OnNewBall;
		public System.Action<ELevelState> OnLevelStateChange;
		public System.Action<LevelID> OnLevelCompleted;
		public System.Action<LevelID> OnLevelFailed;
        public System.Action<int> OnTargetBeenHit;
		[HideInInspector]
		public List<LevelTarget> LevelTargets = new List<LevelTarget>();

		private List<LevelTarget> _hitTargetList = new List<LevelTarget>();

		//随机关卡id
		public ILevelIDHandler LevelIDHandler;

		//有两种ID 一个是用的哪个关卡配置，另一个表示是几个小关卡
		private LevelID _curLevel;

        private ELevelState _levelState;
       
        private ControlPlayer _player;
        private GameObject _levelRoot;
        private LevelDataMono _levelRootControl;
        /// <summary>
        /// Root position of the last loaded level; a non-immediate load places the next root
        /// Const.LevelObjDistance further along +z from it.
        /// </summary>
        private Vector3 _curLvRootPos;

        /// <summary>
        /// Rises on each first hit of a target and is sent with OnTargetBeenHit; UnregisterTarget
        /// does not lower it.
        /// </summary>
        private int _hitTargetCount;

        private int _lvStartDiamond;

		[HideInInspector]
		public Bomb[] LevelBombs { get { 
				return _levelRootControl.LevelBombs;
			} }

		public LevelDiamond[] SmallLevelDiamonds { get { 
				return _levelRootControl.SmallLevelDiamonds;
			} }

        #region Public Methods
		public ELevelState LevelState
		{ 
			get {
				return _levelState;
			}
			set {
				_levelState = value;
				if(OnLevelStateChange !=null)
				{
					OnLevelStateChange(_levelState);
				}
			}
		}

		public LevelID CurLevel
		{ 
			get {
				if (UseThisLvID)
					return this.LevelID;
				return _curLevel;
			}
			// Only FirID is saved, so Initialize restores the level with SecID 1.
			set {
				_curLevel = value;
				PlayerPrefs.SetInt(Const.PlayerPrefsKey.Level_Mode3,_curLevel.FirID);
			}
		}
      
		public int CurTargetCount{ get {
				return LevelTargets.Count;
			}}

		public  int CurMaxTargetCount{ get; private set;}

		public LevelID CurLvSourceID{get; private set;}

        public GameObject LevelRoot { get { return _levelRoot; } }

        public void Initialize()
        {
            _player = ControlPlayer.Instance;

			//测试随机关卡选择的代码
			LevelIDHandler = new LevelIDHandler_Mode3();
			// The handler must exist before the preloader's Initialize, which reads it from
			// LevelManager.Instance.LevelIDHandler.
			LevelIDHandler.Initialize();
			LevelPreLoadHandler.Instance.Initialize ();
            _curLevel = new LevelID(PlayerPrefs.GetInt(Const.PlayerPrefsKey.Level_Mode3, Singleton<ConfigManger>.Instance.GameParam.MinLevel),1);
			LevelState = ELevelState.None;
        }

		/// <summary>
		/// Needs Initialize first and a root child named OriginalPosition. With immediately the
		/// root goes to the origin; otherwise it is placed ahead of the previous root. The camera
		/// is then moved to it using the same flag.
		/// </summary>
		public void LoadLevel(bool immediately = false)
        {
			if(UseThisLvID)
			{
				CurLvSourceID = this.LevelID;
			}
			else
			{
				CurLvSourceID = LevelIDHandler.GetLvSourceID (CurLevel);
				LevelIDHandler.SaveLastLvSourceID(CurLvSourceID);
			}

			ClearDatas();

			// Reuses the root parked by InstantiateNext only when it was prepared for this exact
			// CurLevel; otherwise a fresh instance comes from the preloader.
			if (_nextLvObj != null && CurLevel == _nextLvID) {
				_levelRoot = _nextLvObj;
				_nextLvObj = null;
			} else {
				_levelRoot = LevelPreLoadHandler.Instance.GetLvBySourceID (CurLvSourceID);
			}
               
            if (immediately)
            {
                _levelRoot.transform.position = Vector3.zero;
            }
            else
            {
                _levelRoot.transform.position = _curLvRootPos + Vector3.forward * Const.LevelObjDistance;
            }
            _curLvRootPos = _levelRoot.transform.position;
            _levelRootControl = _levelRoot.GetComponent<LevelDataMono>();
            _player.SetOriginalPos(_levelRoot.transform.Find("OriginalPosition").position);
            FightCamera.Instance.MoveForward(_levelRoot.transform, immediately);
        }

        public void Revive()
        {
            _player.Life = Singleton<ConfigManger>.Instance.GameParam.PlayerReviveLife;
            LevelState = ELevelState.Playing;
            StartNextBall();
        }

		/// <summary>
		/// The argument is overwritten: the step is immediate only when CurLevel.SecID equals
		/// Const.SmallLvCountPerLv. With a count of 3, from (5,3) the old root is destroyed at once
		/// and play starts next frame. From (5,1) the old root lingers 3 seconds and play starts
		/// after Const.CrossLvTimer.
		/// </summary>
		public void ToNextLevel(bool immediately = false)
		{
			immediately = (CurLevel.SecID == Const.SmallLvCountPerLv);
			DestroyLevelRoot(immediately);
			CurLevel = CurLevel.AddSec();
			LoadLevel(immediately);
			if(immediately)
				StartLevel();
			else
				StartLevel (Const.CrossLvTimer);
		}

		/// <summary>
		/// Life is set before any delay: the default count, or 1 on a diamond level. A timer above
		/// 0 waits that many seconds and a timer below −1 starts within this call. Any other value,
		/// including 0, starts after one frame.
		/// </summary>
		public void StartLevel(float timer = 0)
		{
			GameAnalyticMgr.LevelStart (CurLvSourceID);
			if (!IsDiamondLevel (CurLevel))
				_player.Life = Singleton<ConfigManger>.Instance.GameParam.PlayerDefaultLife;
			else
				_player.Life = 1;
			
			_lvStartDiamond = Singleton<PlayerData>.Instance.Diamond;

			if(timer>0)
			{
				StartCoroutine(DelayStartLevel(timer));
			}else if(timer<-1)
			{
                LevelState = ELevelState.Playing;
                StartNextBall();
            }
            else
            {
				StartCoroutine (DelayStartLevel ());
			}
		}
		
		private IEnumerator DelayStartLevel(float timer)
		{
			yield return new WaitForSeconds (timer);
			LevelState = ELevelState.Playing;
			StartNextBall ();
		}
		
		private IEnumerator DelayStartLevel()
		{
			yield return null;
			LevelState = ELevelState.Playing;
			StartNextBall ();
		}

        public void SkipLevel()
        {
            // The state goes to None first, so Update, hits and completion or failure checks are
            // ignored until StartLevel plays again.
            LevelState = ELevelState.None;
			bool immdeiately = true;
			LevelIDHandler.SkipLv(CurLevel);
			DestroyLevelRoot(immdeiately);
			CurLevel = CurLevel.AddSec();
			LoadLevel(immdeiately);
			StartLevel (0);
        }

		/// <summary>
		/// Tears the level down at once, reloads at the ID returned by BackToSec1, then starts play
		/// after one frame.
		/// </summary>
		public void RestartLevel()
		{
			bool immediately = true;
			DestroyLevelRoot(immediately);
			CurLevel = CurLevel.BackToSec1();
			LoadLevel(immediately);
			StartLevel (0);
		}

        #endregion



        #region Private Methods

        void ClearDatas()
        {
            LevelTargets.Clear();
            _hitTargetList.Clear();
            _hitTargetCount = 0;
            GradientByMat.Instance.RecycleMats();
        }

        /// <summary>
        /// 销毁关卡，参数用于不需要销毁动画时
        /// </summary>
        /// <param name="immediately"></param>
        void DestroyLevelRoot(bool immediately = false)
        {
			// Clean runs before the root is destroyed; without immediately, the root stays in the
			// scene for 3 more seconds.
			_levelRootControl.Clean ();
            if(immediately)
                Destroy(_levelRoot);
            else
                Destroy(_levelRoot, 3);

        }
        public bool ResetToNextBall()
        {
            if(LevelState == ELevelState.Playing)
            {
                StartNextBall();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Life counts balls not yet thrown. With Life 3, the first three calls each reset the
        /// player and decrement it; the fourth resets the player and fails the level.
        /// </summary>
        private void StartNextBall()
        {
            if(_player.Life > 0)
            {
                _player.SetToOriginalPos();
                _player.ReActiveControl();
                _player.Life--;
                if(OnNewBall !=null)
                {
                    OnNewBall();
                }
            }
            else
            {
                _player.SetToOriginalPos();
                LevelFailed();
            }
        }

        private void LevelComplete()
        {
            Debug.Log("LevelComplete");
            if (LevelState != ELevelState.Playing)
                return;
			LevelSucceed();

			StartCoroutine (DelayCompleteToNext ());
            // Offers the rating prompt on small level 1 of levels 4, 9, 14 and so on, when
            // RateManager allows it.
            if(CurLevel.FirID % 5 == 4)
            {
                if (CurLevel.SecID == 1 && RateManager.Instance.CanShow())
                    RateManager.Instance.ShowRateUI();
            }
        }

		/// <summary>
		/// After the last small level, cached prefabs whose key FirID equals the current FirID are
		/// dropped. Success then starts building the next root for LoadLevel to reuse.
		/// </summary>
		void LevelSucceed()
		{
			//为了测试文件读取问题
			if (CurLevel.SecID == Const.SmallLvCountPerLv)
				LevelPreLoadHandler.Instance.ClearCurLvObj (CurLevel.FirID);
			LevelState = ELevelState.Succeed;

			//分子统计通过关卡日志
				GameAnalyticMgr.TotalLevelFinish(CurLevel);
			GameAnalyticMgr.LevelFinish (CurLvSourceID);

			if(OnLevelCompleted !=null)
			{
				OnLevelCompleted(CurLevel);
			}

			StartInstantiateNext ();
		}

		private IEnumerator DelayCompleteToNext()
		{
			yield return new WaitForSeconds(3.0f);
			ToNextLevel ();
		}

        private void LevelFailed()
        {
			if(LevelState!=ELevelState.Playing)
				return;

			// A diamond level cannot fail: running out of balls counts as success, and
			// Game.WinStage receives the diamonds won, e.g. 127 now minus 120 at start gives 7.
			// DelayCompleteToNext is not started on this path.
			if (IsDiamondLevel (CurLevel)) {
				LevelSucceed ();

				Game.Instance.WinStage(Singleton<PlayerData>.Instance.Diamond - _lvStartDiamond);

				return;
			}

            Debug.Log("LevelFailed");
			//本关卡是通关失败，统计关卡失败日志
			GameAnalyticMgr.LevelFail(CurLvSourceID);
			LevelState = ELevelState.Fail;
            Game.Instance.GameOver();
            if (OnLevelFailed != null)
            {
                OnLevelFailed(CurLevel);
            }
        }

        /// <summary>
        /// A ball ends when no registered target reports IsHitting and the player has stopped; with
        /// no targets, only the player's stop is checked.
        /// </summary>
        void Update()
        {
            if (LevelState != ELevelState.Playing)
                return;
            var ifallStop = true;
            if (LevelTargets.Count > 0)
            {
                for (int i = 0; i < LevelTargets.Count; i++)
                {
                    if (LevelTargets[i].IsHitting)
                    {
                        ifallStop = false;
                        break;
                    }
                }
            }


            if (ifallStop && _player.StopMove)
            {
                StartNextBall();
            }
        }

        /// <summary>
        /// Only a target's first hit counts. With 3 registered targets, hits on A, B, A, C count 1,
        /// then 2, then a warning, then 3, which completes the level.
        /// </summary>
        public void TargetBeenHit(LevelTarget target)
        {
            if (LevelState != ELevelState.Playing)
                return;

            if(!_hitTargetList.Contains(target))
            {
                _hitTargetList.Add(target);
                _hitTargetCount = _hitTargetCount + 1;
                if(OnTargetBeenHit !=null)
                {
                    OnTargetBeenHit(_hitTargetCount);
                }

                if(_hitTargetList.Count >= LevelTargets.Count)
                {//不能用个target.HitTimes判断，因为如果target只被碰撞一次的话，就一直不通关了，所以要考虑到 _levelData里的大于小于总数
                    LevelComplete();
                }
			}
			else
			{
				Debug.LogWarning("TargetBeenHit no such target");
			}
        }

        public void RegisterTarget(LevelTarget target)
        {
            if(!LevelTargets.Contains(target))
            {
                LevelTargets.Add(target);
            }
			else
			{
				Debug.LogWarning("Register Same Target!");
			}
        }

        /// <summary>
        /// Removing an unhit target lowers the count needed for completion, but completion is only
        /// checked again on the next TargetBeenHit.
        /// </summary>
        public void UnregisterTarget(LevelTarget target)
        {

            if(_hitTargetList.Contains(target))
            {
                _hitTargetList.Remove(target);
            }
            
            if(LevelTargets.Contains(target))
            {
                LevelTargets.Remove(target);
            }
      
        }
        #endregion

        #region Sub Static Methods
		/// <summary>
		/// True for an even FirID on the last small level. With Const.SmallLvCountPerLv 3, (4,3) is
		/// a diamond level while (5,3) and (4,2) are not.
		/// </summary>
		public static bool IsDiamondLevel(LevelID id)
		{
			if (id.FirID % 2 == 0 && id.SecID == Const.SmallLvCountPerLv)
				return true;
			return false;
		}
        #endregion

		#region 关卡预加载
		private LevelID _nextLvID;
		private LevelID _nextSourceID;
		private GameObject _nextLvObj;
		void StartInstantiateNext(){
			_nextLvID = CurLevel.GetNextID ();	
			_nextSourceID = LevelIDHandler.GetLvSourceID (_nextLvID);

			StartCoroutine (InstantiateNext ());
		}

		IEnumerator InstantiateNext(){
			// Waits two frames before instantiating, then parks the root at x = 100 until
			// LoadLevel takes it.
			yield return null;
			yield return null;

			_nextLvObj = LevelPreLoadHandler.Instance.GetLvBySourceID (_nextSourceID);
			_nextLvObj.transform.position = Vector3.right * 100;
		}
		#endregion
    }
}
