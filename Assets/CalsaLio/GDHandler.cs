/*
 * Wraps one URL download in a coroutine job with a small state machine. The constructor wraps
 * DownloadFile in the job, and Download calls start on it. Pause, Resume and Destroy act on the
 * same job. When the job reports completion, State becomes Completed and DownloadCompleted gets
 * the handler. GDManager counts that Completed state.
 */
using System.Collections;
using UnityEngine;

namespace CalsaLio
{
public class GDHandler
{
	public enum States
	{
		UnInQueue,
		InQueue,
		InProccessing,
		Paused,
		Completed
	}
	public bool UseCached { get ; private set ;}

	public int Version { get; private set; }

	public States State { get ; private set ;}
	
	public JobCoroutine Handler{ get ; private set ;}
	
	public string Url{ get ; private set ;}
	
	public WWW W3{ get ; private set ;}	


	public System.Action<float> DownloadProcess;

	public System.Action<GDHandler> DownloadCompleted;
	
	public GDHandler(string url,bool useCache = false,int version = 0)
	{
		State = States.UnInQueue;
		Url = url;
		UseCached = useCache;
		Version = version;
		Handler = JobCoroutine.make (DownloadFile (),false);
		Handler.jobComplete += Handler_jobComplete;
	}

	/// <summary>
	/// isKill is not checked, so a kill reported here counts the same as a finish.
	/// </summary>
	void Handler_jobComplete (bool isKill)
	{
		State = States.Completed;
		if(DownloadCompleted != null)
		{
			DownloadCompleted(this);
		}
	}

	public void Download()
	{
		State = States.InProccessing;
		Handler.start();
	}
	
	public void Pause()
	{
		if(State != States.InProccessing)
			return;

		State = States.Paused;
		Handler.pause();
	}
	
	public void Resume()
	{
		if(State != States.Paused)
			return;

		State = States.InProccessing;
		Handler.unpause();
	}
	
	public void Destroy()
	{
		State = States.Completed;
		Handler.kill ();
	}
	
	public void SetInQueue()
	{
		if(State != States.UnInQueue)
			return;

		State = States.InQueue;
	}
	
	private IEnumerator DownloadFile()
	{
		if(!UseCached)
		{
			W3 = new WWW(Url);
		}
		else
		{			
			// LoadFromCacheOrDownload is called only once Unity's cache reports ready.
			while (!Caching.ready)
			    yield return null;

			W3 = WWW.LoadFromCacheOrDownload (Url, Version);
		}
		
		// The loop also exits on a non-empty error, so Completed does not mean the file arrived.
		// W3.error has to be checked.
		while(!W3.isDone && string.IsNullOrEmpty(W3.error))
		{
            if (DownloadProcess != null)
                DownloadProcess(W3.progress);
			
			yield return null;
		}
	}
}
}
