/*
 * Shows a per-turn countdown on a sprite font and reports when it has run out. Start registers the
 * instance for GetIt and hides the label. One of the two setters then restarts the count, green
 * for the local turn and red for the other player, and Update ticks it down each frame.
 */
using UnityEngine;

public class CountDonwTime : MonoBehaviour
{
    public exSpriteFont TimeSecond;
    bool CountDownOver = false;
    float CountDown = 60f;

    static CountDonwTime sm_timer;
    bool CountDownBegin = false;

	void Start ()
    {
        // Outside network mode the whole object is switched off, so Update never runs, but the
        // instance is still registered below.
        if (!PanzerClient.GetIt().NetWorkMode())
        {
            gameObject.active = false;
        }

        sm_timer = this;
        TimeSecond.gameObject.active = false;
	}
    public void SetCountDownSelf(float timer)
    {
        CountDownBegin = true;
        TimeSecond.gameObject.active = true;
        CountDown = timer;
        CountDownOver = false;

        TimeSecond.topColor = Color.green;
        TimeSecond.botColor = Color.green;

    }

    public void SetCountDownOther(float timer)
    {
        CountDownBegin = true;
        TimeSecond.gameObject.active = true;
        CountDown = timer;
        CountDownOver = false;

        TimeSecond.topColor = Color.red;
        TimeSecond.botColor = Color.red;
    }

    public static CountDonwTime GetIt()
    {
        return sm_timer;
    }

	void Update () 
    {
        if (!CountDownBegin)
        {
            return;
        }

        // Over turns true only on a frame after the count has already reached zero or below, so a
        // caller polling Over sees the end one frame late.
        if (CountDown > 0)
        {
            CountDown -= Time.deltaTime;
        }
        else
        {
            CountDownOver = true;
        }

        // Floor then clamp: 59.7 shows 59, a leftover of -0.01 floors to -1 and shows 0, and a
        // start value above 60 shows 60.
        int seconds = Mathf.FloorToInt(CountDown);
        seconds = Mathf.Clamp(seconds, 0, 60);
        TimeSecond.text = seconds.ToString();
	}

    public bool Over()
    {
        return CountDownOver;
    }
}
