using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One track segment on the scroll. It places the items of its map rows through ObstacleManager,
/// moves them with the track, and hands them back when the segment is released.
/// </summary>
public class PlatformObject : MonoBehaviour
{
    public string key;

    public MapInfo mapInfo;

    /// <summary>
    /// Scroll speed of the segment's map config.
    /// </summary>
    public float inSpeed;

    /// <summary>
    /// Distance left before a passed segment is released; 0 while it is ahead of the runner.
    /// </summary>
    public float disappearDistance;

    private List<Obstacle> _obstacleList = new List<Obstacle>();

    /// <summary>
    /// Called once the segment is placed. A pooled segment comes back without the countdown of its
    /// last use; with isInitObstacle its side platforms and items are placed.
    /// </summary>
    public void StartScroll(bool isInitObstacle)
    {
        disappearDistance = 0;
        if (!isInitObstacle)
        {
            return;
        }
        foreach (MapConfigTemplate temp in mapInfo.m_subPlatform)
        {
            AddObstacle(temp);
        }
        foreach (MapConfigTemplate temp in mapInfo.m_baseItemList)
        {
            AddObstacle(temp);
        }
    }

    private void AddObstacle(MapConfigTemplate temp)
    {
        Obstacle obstacle = ObstacleManager.Instance().AddObstacle(temp, this);
        if (obstacle != null)
        {
            _obstacleList.Add(obstacle);
        }
    }

    /// <summary>
    /// Moves the items as far as the track moved this frame, plus their own speed. Items wait
    /// hidden until the first update after placing.
    /// </summary>
    public void UpdateObstacle(float deltaTime)
    {
        float moveDistance = deltaTime * PlatformManager.Instance().GetBaseSpeed();
        for (int i = 0; i < _obstacleList.Count; ++i)
        {
            Obstacle obstacle = _obstacleList[i];
            if (obstacle.isFirstApproach)
            {
                obstacle.isFirstApproach = false;
                obstacle.SetSelfActive(true);
            }
            float move = moveDistance + obstacle.inSpeed * deltaTime;
            Vector3 pos = obstacle.transform.position;
            pos.z -= move;
            obstacle.transform.position = pos;
            obstacle.distance -= move;
        }
    }

    /// <summary>
    /// Gives every item back to ObstacleManager before the segment goes to the pool.
    /// </summary>
    public void Clear()
    {
        foreach (Obstacle obstacle in _obstacleList)
        {
            ReleaseObstacle(obstacle);
        }
        _obstacleList.Clear();
    }

    public void ClearQuestItem()
    {
        for (int i = 0; i < _obstacleList.Count; ++i)
        {
            if (_obstacleList[i].GetComponent<EffectQuestItem>() != null)
            {
                ReleaseObstacle(_obstacleList[i]);
                _obstacleList.RemoveAt(i);
                --i;
            }
        }
    }

    /// <summary>
    /// The item's layer goes back to its config's before it is pooled.
    /// </summary>
    private void ReleaseObstacle(Obstacle obstacle)
    {
        obstacle.reset();
        obstacle.Clear();
        ObstacleManager.Instance().ReleaseObstacle(obstacle.gameObject);
    }
}
