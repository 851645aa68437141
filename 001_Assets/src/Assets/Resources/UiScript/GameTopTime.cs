/*
 * Drives an elapsed-time label for a match. StartTimer launches a single coroutine that, every
 * half second, writes the accumulated time as MM:SS and then adds the real time since its previous
 * tick, unless the timer is paused or the game is over. PauseTimer shares m_bPaused with that
 * coroutine and also switches the label between gray and white.
 */
using UnityEngine;
using System.Collections;

public class GameTopTime : UISingletone<GameTopTime>
{
    [SerializeField]
    UILabel labelTime;

    public float m_fAccTime;
    bool m_bPaused;
    bool m_bStarted;
    bool m_bGameOver;

    public string TimeString { get { return labelTime.text; } }

    public int ElapsedTime
    {
        get { return (int)m_fAccTime; }
    }

    void Init()
    {
        m_bPaused = false;
        labelTime.text = "00:00";
        labelTime.color = Color.gray;
    }

    public void StartTimer()
    {
        m_bPaused = false;
        if (m_bStarted)
            return;
        m_bStarted = true;
        StartCoroutine(Timer());
    }

    public void GameOver()
    {
        m_bGameOver = true;
    }

    public void PauseTimer(bool bPaused)
    {
        m_bPaused = bPaused;
        labelTime.color = m_bPaused ? Color.gray : Color.white;
    }

    public bool IsPaused()
    {
        return m_bPaused;
    }

    IEnumerator Timer()
    {
        bool bStop = false;
        WaitForSeconds kWait = new WaitForSeconds(0.5f);
        m_fAccTime = 0.0f;
        float fBeforeTime = Time.time;
        labelTime.color = m_bPaused ? Color.gray : Color.white;
        while (!bStop)
        {
            // At 125.7 accumulated seconds this shows 02:05; minutes are not capped, so 6000
            // seconds shows 100:00.
            labelTime.text = string.Format( "{0:D2}:{1:D2}" ,
                (int)(m_fAccTime / 60), (int)(m_fAccTime % 60));
            
            if( !m_bGameOver && !m_bPaused )
            {
                float fElapsedTime = Time.time - fBeforeTime;
                m_fAccTime += fElapsedTime;
            }
            // Taken on every tick, so time spent paused or after game over is dropped rather than
            // added on resume.
            fBeforeTime = Time.time;
            yield return kWait;
        }
    }
}
