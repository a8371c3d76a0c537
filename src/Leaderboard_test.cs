/*
 * A manual test harness for the leaderboard tasks: holding certain gamepad buttons starts a
 * record, user-retrieve or friends-retrieve task for device 0, with a shared five-second cooldown.
 * Update then executes each non-null task every frame; Succeeded runs a handler that logs or
 * prints the data, and Failed shows the error code in hex. Every handler disposes its task and
 * sets the field to null, which stops further polling.
 */
using UnityEngine;
using GameFramework;

using Game;
using Game.Leaderboard;

public class Leaderboard_test : MonoBehaviour
{
	/// <summary>
	/// The earliest Time.time at which a button may act again; all four buttons share it, so any
	/// accepted press blocks the others for five seconds.
	/// </summary>
	float time = 0;

	RecordStatsTask				_recordStatsTask = null;
	RetrieveUserStatsTask		_retrieveUserStatsTask = null;
	RetrieveStatsByRankTask		_retrieveStatsByRankTask = null;
	RetrieveStatsByFriendsTask	_retrieveStatsByFriendsTask = null;

	void Update()
	{
		if (Input.GetButton("PS3_UI_RightBumper_C0") || Input.GetButton("X360_UI_RightBumper_C0") || Input.GetButton("UI_RightBumper_C0"))
		{
			if (Time.time > time)
			{
				time = Time.time + 5.0f;

				// Fixed sample values; WinPer, AVG and ERA are set directly rather than computed
				// from the counts.
				LeaderboardData data = new LeaderboardData();

				data.Wins				= 10;
				data.Losses				= 20;
				data.WinPer				= 0.26f;
				data.HomeRuns			= 30;
				data.Runs				= 40;
				data.StolenBases		= 50;
				data.Hits				= 60;
				data.AtBats				= 70;
				data.AVG				= 0.56f;
				data.ERA				= 0.67f;
				data.Strikeouts			= 80;
				data.Outs				= 90;
				data.EarnedRuns			= 100;
				data.SkillRating		= 200;
				data.GamerTag			= null;

				ScreenLog.Message = "RecordStatsTask";
				Debug.Log("RecordStatsTask");
				// Creating the task only stores it; the polling block below is what advances it.
				_recordStatsTask = new RecordStatsTask(0, data);
			}
		} 
		
		if (Input.GetButton("PS3_UI_Action1_C0") || Input.GetButton("X360_UI_Action1_C0"))
		{
			if (Time.time > time)
			{
				time = Time.time + 5.0f;

				ScreenLog.Message = "RetrieveUserStatsTask";
				_retrieveUserStatsTask = new RetrieveUserStatsTask(0, LeaderboardData.eBoardId.Era);
			}
		} 
		
		if (Input.GetButton("PS3_UI_Action2_C0") || Input.GetButton("X360_UI_Action2_C0"))
		{
			if (Time.time > time)
			{
				time = Time.time + 5.0f;

				ScreenLog.Message = "RetrieveStatsByRankTask";
			}
		}

		if (Input.GetButton("PS3_UI_LeftBumper_C0") || Input.GetButton("X360_UI_LeftBumper_C0"))
		{
			if (Time.time > time)
			{
				time = Time.time + 5.0f;

				ScreenLog.Message = "RetrieveStatsByFriendsTask";
				_retrieveStatsByFriendsTask = new RetrieveStatsByFriendsTask(0, LeaderboardData.eBoardId.Era);
			}
		}

		// A status other than Succeeded or Failed leaves the task in place to be polled again next
		// frame.
		if (_recordStatsTask != null)
		{
			Task.Status status = _recordStatsTask.Execute(Time.deltaTime);

			if (status == Task.Status.Succeeded)
				OnStatsRecorded();
			else if (status == Task.Status.Failed)
				OnStatsRecordFailed();
		}

		if (_retrieveUserStatsTask != null)
		{
			Task.Status status = _retrieveUserStatsTask.Execute(Time.deltaTime);

			if (status == Task.Status.Succeeded)
				OnUserStatsRetrieved();
			else if (status == Task.Status.Failed)
				OnStatsRetrieveFailed();
		}

		if (_retrieveStatsByRankTask != null)
		{
			Task.Status status = _retrieveStatsByRankTask.Execute(Time.deltaTime);

			if (status == Task.Status.Succeeded)
				OnStatsByRankRetrieved();
			else if (status == Task.Status.Failed)
				OnStatsByRankRetrieveFailed();
		}

		if (_retrieveStatsByFriendsTask != null)
		{
			Task.Status status = _retrieveStatsByFriendsTask.Execute(Time.deltaTime);

			if (status == Task.Status.Succeeded)
				OnStatsByFriendsRetrieved();
			else if (status == Task.Status.Failed)
				OnStatsByFriendsRetrieveFailed();
		}
    }

	void OnStatsRecorded()
	{
		Debug.Log("OnStatsRecorded");
		ScreenLog.Message = "OnStatsRecorded";

		_recordStatsTask.Dispose();
		_recordStatsTask = null;
	}

	void OnStatsRecordFailed()
	{
		Debug.Log("OnStatsRecordFailed");
		ScreenLog.Message = "OnStatsRecordFailed";
		
		// The {0:X} format shows ErrorCode in hexadecimal; for example, 26 prints as 1A.
		Core.MessageBox("Error", string.Format("Error {0:X}", _recordStatsTask.ErrorCode));

		_recordStatsTask.Dispose();
		_recordStatsTask = null;
	}

	void OnUserStatsRetrieved()
	{
		Debug.Log("OnUserStatsRetrieved");
		ScreenLog.Message = "OnUserStatsRetrieved";

		LeaderboardData data = _retrieveUserStatsTask.Stats;

		data.Print();

		_retrieveUserStatsTask.Dispose();
		_retrieveUserStatsTask = null;
	}

	void OnStatsRetrieveFailed()
	{
		Debug.Log("OnStatsRetrieveFailed");
		ScreenLog.Message = "OnStatsRetrieveFailed";

		Core.MessageBox("Error", string.Format("Error {0:X}", _retrieveUserStatsTask.ErrorCode));

		_retrieveUserStatsTask.Dispose();
		_retrieveUserStatsTask = null;
	}

	void OnStatsByRankRetrieved()
	{
		Debug.Log(" OnStatsByRankRetrieved - Stats count: " + _retrieveStatsByRankTask.Stats.Length);
		ScreenLog.Message = "OnStatsByRankRetrieved - Stats count: " + _retrieveStatsByRankTask.Stats.Length;

		// Each returned entry prints itself; an empty array prints nothing after the count of 0.
		foreach (LeaderboardData data in _retrieveStatsByRankTask.Stats)
		{
			data.Print();
		}

		_retrieveStatsByRankTask.Dispose();
		_retrieveStatsByRankTask = null;
	}

	void OnStatsByRankRetrieveFailed()
	{
		Debug.Log("OnStatsByRankRetrieveFailed");
		ScreenLog.Message = "OnStatsByRankRetrieveFailed";

		Core.MessageBox("Error", string.Format("Error {0:X}", _retrieveStatsByRankTask.ErrorCode));

		_retrieveStatsByRankTask.Dispose();
		_retrieveStatsByRankTask = null;
	}

	void OnStatsByFriendsRetrieved()
	{
		Debug.Log("OnStatsByFriendsRetrieved - Stats count: " + _retrieveStatsByFriendsTask.Stats.Length);
		ScreenLog.Message = "OnStatsByFriendsRetrieved - Stats count: " + _retrieveStatsByFriendsTask.Stats.Length;

		foreach (LeaderboardData data in _retrieveStatsByFriendsTask.Stats)
		{
			data.Print();
		}

		_retrieveStatsByFriendsTask.Dispose();
		_retrieveStatsByFriendsTask = null;
	}

	void OnStatsByFriendsRetrieveFailed()
	{
		Debug.Log("OnStatsByFriendsRetrieveFailed");
		ScreenLog.Message = "OnStatsByFriendsRetrieveFailed";

		Core.MessageBox("Error", string.Format("Error {0:X}", _retrieveStatsByFriendsTask.ErrorCode));

		_retrieveStatsByFriendsTask.Dispose();
		_retrieveStatsByFriendsTask = null;
	}
}
