/*
 * Runs the timed quest shown on quest maps. InitQuest records the map and, on sister maps, picks a
 * quest and its loot table, then loads the quest dialog and opens it once the remaining arrival
 * distance is used up. UpdateTime advances three countdowns by the elapsed time it is given: the
 * quest limit, the shown countdown and that distance. OnQuestItemGet counts collected targets, and
 * once every target is met it grants the reward and clears the quest; on sister maps, running out
 * of time ends the quest as a loss. All state lives in the one shared instance, and ClearQuest
 * drops the map so the map queries report no quest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VFS;

public class QuestLogic : LogicBase
{
	/// <summary>
	/// Quest ID queued for the next sister map; InitQuest uses it instead of a weighted draw when
	/// it is non-zero, then resets it to 0.
	/// </summary>
	public int NextQuestID;

	private UIQuestDialog m_dialog;
	private string m_assetPath;
	private List<LootTemplate> m_lootList;
	private QuestTemplate m_questData;
	/// <summary>
	/// Collected count per target slot, index 0 to 2 matching TargetID1 to TargetID3 and the index
	/// returned by IsTargetID.
	/// </summary>
	private int[] m_itemCounts = new int[3];

	private MapResourceTemplate m_mapData;
	
	/// <summary>
	/// Quest time limit; when UpdateTime counts it down through zero the quest ends. Zero means no
	/// limit is running.
	/// </summary>
	private float m_remainTime;
	/// <summary>
	/// Countdown shown in the dialog. It is zeroed on sister-map success or loss, so the exit
	/// message does not follow the result.
	/// </summary>
	private float m_curTime;
	/// <summary>
	/// Distance still to travel before the dialog opens; zero means open it as soon as it has
	/// loaded.
	/// </summary>
	private float _mapArriveDistance;

	public QuestLogic()
	{
	}
	private static QuestLogic s_instance;
	
	public static QuestLogic Instance()
	{
		if (s_instance == null)
		{
			s_instance = new QuestLogic();
		}
		return s_instance;
	}

	/// <summary>
	/// Also zeroes the shown countdown, which ClearQuest leaves alone.
	/// </summary>
	public override void Clear()
	{
		base.Clear();
		ClearQuest();
		m_curTime = 0.0f;
		m_remainTime = 0.0f;
	}

	public int GetMapType()
	{
		if (m_mapData == null)
			return 0; // 必须返回不是任务地图的类型

		return m_mapData.MapType;
	}

	/// <summary>
	/// These queries return false, and GetMapType returns 0, when no map is set, which is the state
	/// after ClearQuest.
	/// </summary>
	public bool IsInQuest()
	{
		if (m_mapData == null)
			return false;

		return m_mapData.IsQuestMap();
	}

	public bool IsSisterMap()
	{
		if (m_mapData == null)
			return false;

		return m_mapData.IsSister();
	}

	public bool IsPigMap()
	{
		if (m_mapData == null)
			return false;

		return m_mapData.IsPig();
	}

	/// <summary> 显示任务提示框 </summary>
	public void ShowQuestInfo()
	{
		// Dereferences the map, the dialog and, on sister maps, the quest without checks, so
		// InitQuest must have set them and the dialog must have loaded.
		if (m_mapData.IsSister())
		{
			m_remainTime = m_questData.FinishTime;
			m_curTime = m_remainTime;

			m_dialog.ShowSisterQuest( this.m_questData, (int)m_remainTime );
			RefreshQuestInfoText();
		}
		else
		{
			m_remainTime = m_mapData.NpcID;
			float baseSpeed = PlatformManager.Instance().GetBaseSpeed();
			// Distance already past the last section boundary. Example: 10 s at speed 20 with 50
			// of track loaded and length 100 gives (200 - 50) % 100 = 50.
			float remainCurrentSection = (m_remainTime*baseSpeed - PlatformManager.Instance()._barkDistace) % GlobalValueData.Instance().RESOURCE_LENGTH;
			// Adds the time to cover two section lengths minus that overshoot. Continuing the
			// example: 10 + (200 - 50) / 20 = 17.5, so the dialog shows 17.
			m_curTime = m_remainTime + (2 * GlobalValueData.Instance().RESOURCE_LENGTH - remainCurrentSection)/baseSpeed;
			m_dialog.ShowJumpQuest((int)m_curTime);
		}

		DebugManager.Instance().Log("任务地图模式开启:" + m_remainTime);
	}

	private void LoadAssetBundle()
	{
		if(m_dialog == null)
		{
			//载入
			m_assetPath = "media/UI/QuestDialog.dat";
			
			List<string> assetsList = new List<string>();
			
			assetsList.Add(m_assetPath);
			
			AssetLoadManager.Instance().LoadAssets( ref assetsList, LoadAssetFinish);
		}
		else
		{
			// A dialog that is already loaded opens at once only when no arrival distance is left;
			// otherwise UpdateTime opens it later.
			if (_mapArriveDistance == 0.0f)
			{
				ShowQuestDialog();
			}
		}
	}

	/// <summary>
	/// Does nothing before the dialog has loaded; LoadAssetFinish then opens it, because by that
	/// time the distance is already zero.
	/// </summary>
	private void ShowQuestDialog()
	{
		if (m_dialog != null)
		{
			m_dialog.gameObject.SetActive(true);
			m_dialog.ShowHead(m_mapData.MapType);
			LogicHelper.Instance().StartCoroutine( ShowQuestItems( GlobalValueData.Instance().QUEST_START_DELAY ) );
		}
	}

	private void LoadAssetFinish(float progress)
	{
		if (progress >= 1.0f)
		{
			AssetBundle bufferlocalasset = AssetBundleManager.Instance().GetAssetBundle(m_assetPath);
			if (bufferlocalasset != null)
			{
				GameObject clone = GUIManager.Instance().AddDialogToUI(bufferlocalasset, true);
				m_dialog = clone.AddComponent<UIQuestDialog>();
				// Added hidden so that it only appears through ShowQuestDialog, either now or
				// later from UpdateTime.
				m_dialog.gameObject.SetActive(false);

				if (_mapArriveDistance == 0.0f)
				{
					ShowQuestDialog();
				}
			}
		}
	}

	/// <summary> 跳转样式的任务UI内容 </summary>
	private IEnumerator ShowQuestItems( float delay )
	{
		yield return new WaitForSeconds(delay);

		if(m_dialog != null)
		{
			m_dialog.ShowStart(m_mapData.MapType);

			// Only sister maps have target items, so only they get the item list and the tutorial
			// trigger.
			if (this.IsSisterMap())
			{
				LogicHelper.Instance().StartCoroutine( ShowContent( GlobalValueData.Instance().QUEST_IN_DEALY ) );
			}
		}

	}

	private IEnumerator ShowContent( float delay )
	{
		yield return new WaitForSeconds(delay);

		if (m_dialog != null)
		{
			RefreshQuestInfoText();
		}
		if (PlayLogic.Instance().isPlaying)
		{
			TutorialManager.Instance().TriggerConditionHappen(Tutor_Pre.ConditionType.QUEST_ITEM_GET, 0, "null");
		}
	}

	static private string RedText( string str )
	{
		return "[s]" + str;
	}

	/// <summary>更新任务对话框显示 </summary>
	private void RefreshQuestInfoText()
	{
		if (this.m_mapData==null)
		{
			return;
		}
		string origString = GlobalStringData.Instance().QUEST_SHOW_FORMATE;
		List<string> paras = new List<string>(); ;
		string strQuest1 = string.Empty;
		string strQuest2 = string.Empty;
		string strQuest3 = string.Empty;

		// Each slot with a positive target ID gets one line from the shared format, filled with
		// description, collected count and target count; a slot without a target stays an empty
		// string. Example: 2 of 5 fills the format with the description, 2 and 5, and 5 of 5 is
		// also marked by RedText.
		if( m_questData.TargetID1 > 0 )
		{
			paras.Clear();
			paras.Add(m_questData.Desc1);
			paras.Add(m_itemCounts[0].ToString());
			paras.Add(m_questData.TargetCount1.ToString());
			strQuest1 = FormatString.Instance().Format(origString, paras);
			if ( m_itemCounts[0] == m_questData.TargetCount1)
			{
				strQuest1 = QuestLogic.RedText( strQuest1 );
			}
		}

		if( m_questData.TargetID2 > 0 )
		{
			paras.Clear();
			paras.Add(m_questData.Desc2);
			paras.Add(m_itemCounts[1].ToString());
			paras.Add(m_questData.TargetCount2.ToString());
			strQuest2 = FormatString.Instance().Format(origString, paras);
			if ( m_itemCounts[1] == m_questData.TargetCount2)
			{
				strQuest2 = QuestLogic.RedText( strQuest2 );
			}
		}

		if( m_questData.TargetID3 > 0 )
		{
			paras.Clear();
			paras.Add(m_questData.Desc3);
			paras.Add(m_itemCounts[2].ToString());
			paras.Add(m_questData.TargetCount3.ToString());
			strQuest3 = FormatString.Instance().Format(origString, paras);
			if ( m_itemCounts[2] == m_questData.TargetCount3)
			{
				strQuest3 = QuestLogic.RedText( strQuest3 );
			}
		}
		if (m_dialog!= null)
		{
			m_dialog.UpdateQuestInfo(strQuest1, strQuest2, strQuest3);
		}
	}

	/// <summary>
	/// Sister maps pick a quest: a queued NextQuestID is used once and cleared, otherwise one is
	/// drawn by weight. If none is found, the quest is cleared and the method returns before loading
	/// the dialog.
	/// </summary>
	public void InitQuest(MapResourceTemplate mapdata, float _mapArriveDistance)
	{
		// ClearQuest zeroes this stored distance again if no quest is found.
		this._mapArriveDistance = _mapArriveDistance;
		this.m_mapData = mapdata;

		if (this.m_mapData.IsSister())
		{
			if (NextQuestID != 0)
			{
				m_questData = QuestData.Instance().GetTemplate(NextQuestID);
				NextQuestID = 0;
			}
			else
			{
				m_questData = GetRandomQuest();
			}

			if (m_questData == null)
			{
				DebugManager.Instance().Log("ShowQuestDialog 无任务掉落！");
				ClearQuest();
				return; 
			}

			m_lootList = LootData.Instance().GetDataByID(m_questData.LootID);

			// Counts restart at zero for each new sister quest; other maps keep the previous
			// counts.
			for (int i = 0; i < m_itemCounts.Length; i++ )
			{
				m_itemCounts[i] = 0;
			}
		}


		// The dialog opens QUEST_SHOWMAP_DELAY before arrival, and the distance never goes below
		// zero. Example: 300 with a delay of 100 leaves 200, which UpdateTime uses up in 10 time
		// units at base speed 20; 80 leaves 0, so the dialog opens as soon as it loads.
		if (this._mapArriveDistance > GlobalValueData.Instance().QUEST_SHOWMAP_DELAY)
		{
			this._mapArriveDistance -= GlobalValueData.Instance().QUEST_SHOWMAP_DELAY;
		}
		else
		{
			this._mapArriveDistance = 0.0f;
		}
		LoadAssetBundle();
	}

	/// <summary>
	/// 得到奖励任务
	/// </summary>
	/// <returns>The random quest.</returns>
	private QuestTemplate GetRandomQuest()
	{
		// Weighted draw: the roll comes from the first entry's level rate, and the weights are
		// subtracted in order until the roll reaches zero or below. Example: roll 70 with weights
		// 50, 30 and 20 leaves 20, then -10, so the second entry's quest is returned. A roll above
		// the total weight returns null. Entry 0 is read, so the table needs at least one entry.
		List<LootTemplate> lootList = LootData.Instance().GetDataByID(GlobalValueData.Instance().QUEST_LOOP_ID);
		int rate = LootData.Instance().GetLootRateValue(lootList[0].GetLootLevelRate());
		
		for( int i=0; i<lootList.Count; i++ )
		{
			LootTemplate lootdata = lootList[i];

			rate -= lootdata.LootRate;
			if( rate <= 0 )
			{
				return QuestData.Instance().GetTemplate(lootdata.LootItemID);
			}
		}

		return null;
	}

	/// <summary>
	/// Same weighted draw over the current quest's loot list, returning an NPC template. If the
	/// roll exceeds the total weight, the loop ends on the last entry and that entry is used.
	/// </summary>
	public NpcTemplate GetLootQuestItem()
	{
		// 按权掉落

		LootTemplate lootdata = null;
		int rate = LootData.Instance().GetLootRateValue(m_lootList[0].GetLootLevelRate());

		for( int i=0; i<m_lootList.Count; i++ )
		{
			lootdata = m_lootList[i];
			
			rate -= lootdata.LootRate;
			if( rate <= 0 )
			{
				break;
			}
		}

		if( lootdata != null )
		{
			return NpcData.Instance().GetTemplate(lootdata.LootItemID);
		}

		return null;
	}

	/// <summary> 得到任务道具 </summary>
	public void OnQuestItemGet(int targetID)
	{		
		if (!this.IsInQuest())
			return;

		DebugManager.Instance().Log("找你妹模式采集:" + targetID);

		if( m_questData == null )
		{
			return;
		}

		// IsTargetID gives the slot index for a matching target and a negative value for any other
		// item.
		int index = m_questData.IsTargetID(targetID);
		if( index < 0 )
		{
			return; // 道具不匹配
		}

		m_itemCounts[index]++;

		// A count never exceeds the slot's maximum, so extra pickups change nothing.
		if( m_itemCounts[index] > m_questData.MaxCount(index) )
		{
			m_itemCounts[index] = m_questData.MaxCount(index);
		}

		RefreshQuestInfoText();

		if( m_itemCounts[0] >= m_questData.TargetCount1 && 
			m_itemCounts[1] >= m_questData.TargetCount2 && 
			m_itemCounts[2] >= m_questData.TargetCount3 )
		{
			//清空当前掉落道具
			PlatformManager.Instance().SetQuestEnd();
			PlatformManager.Instance().ClearQuestItem();

			// RewardQuest reads m_questData, so it must run before ClearQuest sets it to null.
			RewardQuest();
			ClearQuest();

			m_curTime = 0.0f;

			// 显示任务完成提示
			m_dialog.ShowSuccess();
			LogicHelper.Instance().LogicStartCoroutine(DelayHideQuestUI(2.0f));
		}
	}

	/// <summary> dealy隐藏任务界面 </summary>
	private IEnumerator DelayHideQuestUI(float delay)
	{
		yield return new WaitForSeconds(delay);

		CloseQuestDialog();
	}

	public void CloseQuestDialog()
	{
		// The Unity object test is false for a missing or destroyed dialog, so this also works
		// before the dialog has loaded.
		if (m_dialog && m_dialog.gameObject.activeSelf)
		{
			m_dialog.gameObject.SetActive(false);
		}
	}


	public void UpdateTime(float diffTime)
	{
		if (m_remainTime > 0.0f)
		{
			m_remainTime -= diffTime;

			if (m_remainTime <= 0.0f)
			{
				PlatformManager.Instance().SetQuestEnd();

				// Checked before ClearQuest, which nulls the map data and would make IsSisterMap
				// false.
				if (IsSisterMap ())
				{
					//如果姐姐任务没成功接下来需要清除掉落物
					m_curTime = 0.0f;

					PlatformManager.Instance().ClearQuestItem();

					m_dialog.ShowLoss();
					LogicHelper.Instance().LogicStartCoroutine(DelayHideQuestUI(2.0f));
				}
				
				ClearQuest();
			}
		}

		if( m_curTime > 0.0f )
		{
			m_curTime -= diffTime;

			if( m_curTime <= 0.0f )
			{
				m_dialog.ShowExit();
				LogicHelper.Instance().LogicStartCoroutine(DelayHideQuestUI(2.0f));
			}
		}


		// If the dialog has not loaded yet, ShowQuestDialog does nothing here and LoadAssetFinish
		// opens it instead.
		if(this._mapArriveDistance > 0.0f)
		{
			this._mapArriveDistance -= PlatformManager.Instance().GetBaseSpeed() * diffTime;
			if (this._mapArriveDistance <= 0.0f)
			{
				this._mapArriveDistance = 0.0f;
				ShowQuestDialog();
			}
		}

	}

	public int GetCurTime()
	{
		// Whole units for display, rounded down: 17.5 shows as 17.
		return (int)Mathf.Floor(m_curTime);
	}

	/// <summary> 任务奖励 </summary>
	private void RewardQuest()
	{
		string msg = string.Empty;
		string name = LootTemplate.GetName(m_questData.RewardType, m_questData.RewardID, m_questData.RewardCount);
		
		// Currency and item rewards are written back as the current value plus the reward. A type
		// with no case grants nothing and leaves the message empty.
		switch( m_questData.RewardType )
		{
		case LootType.money: 
			PlayLogic.Instance().AddCoinCount(m_questData.RewardCount); 
			msg = GlobalStringData.Instance().KEEP_COIN + "X" + m_questData.RewardCount;
			break;
			
		case LootType.diamond:
			int curSmoney = RoleDataManager.Instance().GetSmoney();
			RoleDataManager.Instance().UpdateSmoney(curSmoney + m_questData.RewardCount);
			msg = GlobalStringData.Instance().KEEP_BEAN + "X" + m_questData.RewardCount;
			break;

		case LootType.slotitem: 
			int curItemCount = RoleDataManager.Instance().GetItemCount(m_questData.RewardID);
			RoleDataManager.Instance().UpdateItem( m_questData.RewardID, curItemCount+m_questData.RewardCount ); 
			msg = GlobalStringData.Instance().KEEP_ITEM + name;
			break;

		case 4:
			PlayLogic.Instance().AddMagicBoxCount(m_questData.RewardCount);
			msg = GlobalStringData.Instance().KEEP_ITEM + name;
			break;
		}

		// 成功显示在主游戏界面
		PlayLogic.Instance().InitPlayMainDialogInfo();
		
		// ShowSystemInfo drops the message if the info dialog has not been loaded.
		SystemNoticeManager.Instance().ShowSystemInfo( msg );
	}

	/// <summary>
	/// Stops the limit and arrival countdowns and drops the map and quest; the shown countdown,
	/// loot list, counts and dialog are kept.
	/// </summary>
	public void ClearQuest()
	{
		m_remainTime = 0.0f;
		_mapArriveDistance = 0.0f;
		m_mapData = null;
		m_questData = null;
		DebugManager.Instance().Log("任务地图模式结束:" + m_remainTime);
	}
};
