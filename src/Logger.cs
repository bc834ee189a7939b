/*
 * Static wrappers that forward messages unchanged to Unity's Debug log.
 */
using UnityEngine;

public class Logger {

	public static void Log(string log){
		Debug.Log (log);
	}

	public static void LogWarning(string log){
		Debug.LogWarning (log);
	}

	public static void LogError(string log){
		Debug.LogError (log);
	}
}
