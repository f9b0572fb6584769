/*
 * On Awake, requests UTC time from a web service and prints numbered progress markers and the
 * response text to the console.
 */
using UnityEngine;
using System.Collections;
using System;

public class PruebasReloj : MonoBehaviour {

	private DateTime dateTime;
	private string url = "http://www.nanonull.com/TimeService/TimeService.asmx/getUTCTime";

	void Awake()
	{
		StartCoroutine (Initialize ());
	}
	
	IEnumerator Initialize ()
	{
		WWW www = new WWW (url);
		print ("1");
		yield return www;
		print ("2");
		print (www.text);

		print ("3");
		www.Dispose ();
	}
}
