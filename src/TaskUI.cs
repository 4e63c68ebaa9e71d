/*
 * Result panel for a round, reachable through the static instance. It starts hidden, counts kills,
 * headshots and grenade kills, and writes text summaries to a TextMesh. SetFinishText scores the
 * round, saves it in PlayerPrefs as the last game and adds it to PlayerState.Score. SetStartText
 * then reads that last game, promotes it to best when its score is higher, and shows both games.
 * Both text setters do nothing while the panel is visible, so they must run before
 * ShowOrHide(true).
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TaskUI : MonoBehaviour {
    public static TaskUI instance;
    public GameObject restartButton;

    public int zombiesToKill = 10;

    public int zombiesKilledScore = 1;
    public int headShotsScore = 3;
    public int grenadeKillsScore = 1;
    public TextMesh taskText;
    public System.Action onHideCallback;

    [HideInInspector]
    public int zombiesKilled = 0;
    public int headShots = 0;
    public int grenadeKills = 0;

    /// <summary>
    /// Time.time when the panel woke; the round's timer counts from this point.
    /// </summary>
    float _gameTime = 0f;

    void Awake() {
        instance = this;
        _gameTime = Time.time;
        // The panel hides right away, but instance is already set, so other code can still reach
        // it.
        gameObject.SetActive(false);
    }

    void OnDestroy() {
        onHideCallback = null;
        instance = null;
    }

    public void ShowOrHide(bool show) {
        gameObject.SetActive(show);
        // The hide callback runs at most once per assignment, because it is cleared after the
        // call.
        if(!show && onHideCallback != null) {
            onHideCallback();
            onHideCallback = null;
        }
    }

    public void SetInfo(string taskInfo) {
        if (taskText != null) {
            taskText.text = taskInfo;
        }
    }

    public void SetStartText() {
        if (gameObject.activeSelf)
            return;

        if (PlayerPrefs.HasKey("l_score")) {
            int l_score = PlayerPrefs.GetInt("l_score");
            int l_kills = PlayerPrefs.GetInt("l_kills");
            float l_time = PlayerPrefs.GetFloat("l_time");

            // With no stored best yet, the best score defaults to -1, so the last game is stored as
            // the best below.
            int b_score = PlayerPrefs.HasKey("b_score") ? PlayerPrefs.GetInt("b_score") : -1;
            // When no best is stored yet, best kills and time default to the last game's values.
            int b_kills = PlayerPrefs.HasKey("b_kills") ? PlayerPrefs.GetInt("b_kills") : l_kills;
            float b_time = PlayerPrefs.HasKey("b_time") ? PlayerPrefs.GetFloat("b_time") : l_time;

            // An equal score keeps the stored best.
            if (b_score < l_score) {
                b_score = l_score;
                b_kills = l_kills;
                b_time = l_time;
                PlayerPrefs.SetInt("b_kills", b_kills);
                PlayerPrefs.SetInt("b_score", b_score);
                PlayerPrefs.SetFloat("b_time", b_time);
                PlayerPrefs.Save();
            }
            SetInfo("Last game.\nKilled: " + l_kills + "\nScore:" + l_score + "\nTime:" + l_time + "\n\nBest game.\nKilled: " + b_kills + "\nScore:" + b_score + "\nTime:" + b_time);
        } else {
            SetInfo("...");
        }
    }

    public void SetFinishText() {
        if (gameObject.activeSelf)
            return;

        int killPoints = zombiesKilled * zombiesKilledScore;
        int grenadePoints = grenadeKills * grenadeKillsScore;
        int headShotPoints = headShots * headShotsScore;
        // Example with the default weights: 5 kills, 2 headshots and 1 grenade kill score 5 + 6 +
        // 1 = 12, with a total of 8.
        int score = killPoints + grenadePoints + headShotPoints;
        int kills = zombiesKilled + headShots + grenadeKills;
        // Rounded to two decimals; e.g. 63.4567 seconds becomes 63.46.
        float time = Mathf.RoundToInt((Time.time - _gameTime) * 100f) / 100f;
        SetInfo("Results. " +
            "\nKilled: " + zombiesKilled + "; Score: +" + killPoints +
            "\nHeadshot: " + headShots + "; Score: +" + headShotPoints +
            "\nGranade kills: " + grenadeKills + "; Score: +" + grenadePoints +
            "\nTotal: " + kills + "\nTime: " + time + " sec.");
        PlayerPrefs.SetInt("l_kills", kills);
        PlayerPrefs.SetInt("l_score", score);
        PlayerPrefs.SetFloat("l_time", time);
        PlayerState.Score += score;
        PlayerPrefs.Save();
        // restartButton must be assigned, since it is shown here without a check.
        restartButton.SetActive(true);
    }

}
