/*
 * JsonUtility-ready gift record holding an id, the sender's id and name, a message and a creation
 * time.
 */
using UnityEngine;
using System;

[Serializable]
public class GiftDataJson
{
	[Serializable]
	public class FromUser
	{
		public string id;
		public string name;
	};

	public string id;
	public FromUser from;
	public string message;
	public string created_time;
}
