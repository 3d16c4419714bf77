/*
 * Formats messages and publishes them as GDEvent log events through GEManager<GDEvent,object>.
 * Also provides an assert that logs and can pause the editor.
 */
using UnityEngine;

namespace CalsaLio
{
public class GLogs 
{

	public static void Log(GLogLevel level,object format,params object[] paramList)
	{
		
		if(format is string)
			format = string.Format(format as string,paramList);
			
		// Only one event is raised per call. Warning is tested before Error and Info, so a level
		// with both Warning and Error goes out as a warning.
		if((level & GLogLevel.Warning) == GLogLevel.Warning)
		{
			GEManager<GDEvent,object>.RaiseEvent(GDEvent.OnAppLogWarning,format);
		}
		else if((level & GLogLevel.Error) == GLogLevel.Error)
		{
			GEManager<GDEvent,object>.RaiseEvent(GDEvent.OnAppLogError,format);
		}
		else if((level & GLogLevel.Info) == GLogLevel.Info)
		{
			GEManager<GDEvent,object>.RaiseEvent(GDEvent.OnAppLogInfo,format);
		}
	}

	public static void assert(bool condition,string assertString = "",bool pauseOnFail = false)
	{
		if(condition != true)
		{
			Debug.LogError("assert failed! " + assertString);
			
			if(pauseOnFail == true)
			{
				Debug.Break();
			}
		}
	}
}
}
