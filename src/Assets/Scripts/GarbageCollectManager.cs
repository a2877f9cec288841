/*
 * A persistent singleton forces a full garbage collection on every 30th frame from Update;
 * ReceivedMemoryWarning accepts a message and does nothing.
 */
using UnityEngine;
using System;

public class GarbageCollectManager : MonoBehaviour
{
	private static GarbageCollectManager _instance = null;
	
	public static GarbageCollectManager Instance
	{
		get
		{
			if (_instance == null)
			{				
				GameObject gcController = new GameObject("_GarbageCollectManager");
				DontDestroyOnLoad(gcController);						
                _instance = gcController.AddComponent<GarbageCollectManager>();
			}			
			return _instance;
		}
	}	
	
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	private int frameFreq = 30;
	
	private void Update()
	{
		// Frames 30, 60, 90 and so on give a remainder of zero; a frameFreq of 0 would throw
		// DivideByZeroException.
		if (Time.frameCount % frameFreq == 0)
		{			
			GC.Collect();
		}
	}
	
	public void ReceivedMemoryWarning(string message)
	{
	}
}
