/*
 * Keeps counts of shots, hits, points and money earned, plus elapsed seconds, and writes them into
 * assigned UI Text fields. Awake publishes the component through the static Instance, so other
 * code can increment counters or set values directly; the most recently awakened component wins.
 * Time accumulates in Update only after StartTime is called. WriteInformation formats the time as
 * minutes and seconds and shows a floored hit percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CounterStat : MonoBehaviour
{
    public float time = 0f;
    public int shots = 0;
    public int hits = 0;
    public int point = 0;
    public int moneyEarned;
    public int percentOfHits;
    public Text textTime = null;
    public Text textShots = null;
    public Text textHits = null;
    public Text textPoint = null;
    public Text textMoneyEarned = null;
    public Text textPercentOfHits = null;

    private bool timeIsStart = false;

    public static CounterStat Instance = null;

    void Awake()
    {
        Instance = this;
    }

    public void StartTime()
    {
        timeIsStart = true;
    }

    void Update()
    {
        if(timeIsStart)
        {
            time += Time.deltaTime;
        }
    }

    public void WriteInformation()
    {
        // Every Text field must be assigned before this is called.
        textTime.text = GetStringTime();
        textShots.text = shots.ToString();
        textHits.text = hits.ToString();
        textPoint.text = point + "st";
        textMoneyEarned.text = moneyEarned.ToString();
        textPercentOfHits.text = GetPercentOfHits() + "%";
    }

    public void AddShot()
    {
        shots++;
    }

    public void AddHits()
    {
        hits++;
    }

    public void SetTime(int value)
    {
        time = value;
    }

    public void SetShots(int value)
    {
        shots = value;
    }

    public void SetHits(int value)
    {
        hits = value;
    }

    public void SetPoint(int value)
    {
        point = value;
    }

    public void SetMoneyEarned(int value)
    {
        moneyEarned = value;
    }

    public void SetPercentOfHits()
    {
        percentOfHits = GetPercentOfHits();
    }

    public string GetStringTime()
    {
        // For time 125.7: minutes is 2 and seconds is floor(5.7) = 5, giving "02:05"; minutes of
        // 10 or more print without padding.
        int minutes = Mathf.FloorToInt(time / 60);
        int seconds = Mathf.FloorToInt(time - minutes * 60f);
        string stringM = "0";
        string stringS = "0";

        if (minutes < 10) stringM += minutes.ToString();
        else stringM = minutes.ToString();

        if (seconds < 10) stringS += seconds.ToString();
        else stringS = seconds.ToString();
        return stringM + ":" + stringS;
    }

    public int GetPercentOfHits()
    {
        // Zero shots yields 0 and avoids division by zero; otherwise the result is floored, so 2
        // hits of 3 shots gives 66.
        if (shots == 0) return 0;
        float f = ((float)hits / (float)shots) * 100f;
        return Mathf.FloorToInt(f);
    }
}
