/*
 * Keeps a shared, URL-keyed registry of GDHandler downloads and runs them through one queue
 * coroutine. CreateDownload registers each URL once and marks it InQueue. StartDownload runs the
 * queue job. Each frame, that job lets ProcessQueue start queued handlers up to
 * Setting.MaxDownload, then counts the Completed ones. Once every entry is Completed,
 * DownloadQueue_Completed removes the finished handlers and raises QueueCompletedHandler.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace CalsaLio
{
public class GCDowloadSetting
{
	public int MaxDownload = 1;
}
	
public class GDManager 
{
	private static IDictionary<string,GDHandler> _listDownload = new Dictionary<string, GDHandler>();

	private static GCDowloadSetting _setting = new GCDowloadSetting();
	public static GCDowloadSetting Setting{ get{ return _setting;}}
	
	private static JobCoroutine _queueJob = null;

	public static bool IsQueueCompleted{ get ; private set ;}



	public static GDHandler  CreateDownload(string url,bool useCache = false,int version = 0)
	{
		// A repeated URL returns the existing handler, and its useCache and version arguments are
		// ignored.
		if(!_listDownload.ContainsKey(url))
		{
			GDHandler job = new GDHandler(url,useCache,version);
			_listDownload.Add(url,job);
			_listDownload[url].SetInQueue();
		}
		
		return _listDownload[url];
	}

	public static System.Action QueueCompletedHandler;

	private static IEnumerator DownloadQueue()
	{
		int completed = 0;
		IsQueueCompleted = false;
		// An empty registry ends the loop at once. The first ProcessQueue call comes one frame
		// after start.
		while(completed < _listDownload.Count && _listDownload.Count > 0)
		{
			yield return null;
			ProcessQueue();
			completed = 0;
			foreach(KeyValuePair<string,GDHandler> dow in _listDownload)
			{
				if(dow.Value.State == GDHandler.States.Completed)
					completed ++;
			}
		}
	}	

	private static void ProcessQueue()
	{
		int processing = 0;
		GDHandler job = null;
		// Slots are filled in dictionary enumeration order. Example with MaxDownload 1: InQueue
		// entry A is started and processing becomes 1. When B comes up, the limit check breaks
		// before B's state is examined.
		foreach(KeyValuePair<string,GDHandler> keyVal in _listDownload)
		{
			job = keyVal.Value;
			if(job.State == GDHandler.States.InProccessing)
				processing ++;
			
			if(processing >= _setting.MaxDownload)
				break;
			
			if(job.State == GDHandler.States.InQueue)
			{	
				job.Download();
				processing ++;
			}
		}
	}
	
	public static IDictionary<string,GDHandler> ListDownload
	{
		get
		{
			return _listDownload;
		}
	}
	
	public static void StartDownload()
	{
		if(_queueJob == null)
		{
			_queueJob = JobCoroutine.make(DownloadQueue(),false);
			_queueJob.jobComplete += DownloadQueue_Completed;
		}

		// A job that is already running is not started twice, and with no registered downloads
		// nothing starts.
		if(!_queueJob.running && _listDownload.Count > 0)
			_queueJob.start();
	}

	static void DownloadQueue_Completed (bool obj)
	{
		// The spent job is dropped, as ClearQueue does, so the next StartDownload builds a fresh one.
		_queueJob = null;
		IList<string> removed = new List<string>();
		foreach(KeyValuePair<string,GDHandler> dow in _listDownload)
		{
			if(dow.Value.State == GDHandler.States.Completed)
				removed.Add(dow.Key);
		}

		foreach(string url in removed)
		{
			RemoveDownload(url);
		}
		IsQueueCompleted = true;
		if(QueueCompletedHandler != null)
			QueueCompletedHandler();
	}

	
	public static void RemoveDownload(string url)
	{
		if(_listDownload.ContainsKey(url))
		{
			_listDownload[url].Destroy();
			_listDownload.Remove(url);
		}
	}
	
	public static void PauseQueue()
	{
		if(_queueJob != null)
			_queueJob.pause();
	}
	
	public static void ResumeQueue()
	{
		if(_queueJob != null)
			_queueJob.unpause();
	}
	
	public static void ClearQueue()
	{
		foreach(KeyValuePair<string,GDHandler> keyValuePair in _listDownload)
		{
			keyValuePair.Value.Destroy();
		}
		if(_queueJob != null)
		{
			_queueJob.kill();
			_queueJob = null;	
		}
		
		_listDownload.Clear();
	}
}
}
