/*
 * Copies Unity log messages of type Assert, Error or Exception into FoodGame.log under the
 * persistent data path while the static EnableStreamWriter switch is on. Start creates the file
 * and subscribes, and OnDestroy unsubscribes before closing it.
 */
using System.IO;
using UnityEngine;

public class GameLogger : MonoBehaviour {
	
	public static bool  EnableStreamWriter = false;
	
	private StreamWriter	m_streamWriter;
	
	// Use this for initialization
	void Start () {
        Application.logMessageReceivedThreaded += HandleException;
    	m_streamWriter = new StreamWriter(Path.Combine(Application.persistentDataPath, "FoodGame.log"));
    	m_streamWriter.AutoFlush = true;
	}
	
	void OnDestroy()
	{
		Application.logMessageReceivedThreaded -= HandleException;
		m_streamWriter.Close();
	}
		
	void HandleException (string condition, string stackTrace, LogType type) 
	{
		if (type == LogType.Assert || type == LogType.Error ||type == LogType.Exception)
		{
			string log = string.Format("{0}:{1}\n{2}", type, condition, stackTrace);
			// The threaded log event may arrive on any thread, which is why each write is locked
			// on the writer.
			if(EnableStreamWriter)
				lock (m_streamWriter) m_streamWriter.WriteLine(log);
		}
	}
	
}
