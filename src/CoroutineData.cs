/*
 * Tracks a task's start time and duration; calcuateNewDuration keeps only what remains, e.g. begin
 * 2, duration 5, now 4 leaves 3.
 */
using UnityEngine;

public class CoroutineData
{
	//当前任务的开始时间
	public float m_beginTime;
	//任务持续时间
	public float m_duration;
	
	public CoroutineData()
	{
		m_beginTime = 0f;
		m_duration = 0f;
	}
	
	//由于暂停了很长的时间，所以需要计算出新的持续时间
	public void calcuateNewDuration()
	{
		m_duration -= ( Time.time - m_beginTime );
	}
}
