/*
 * Sends remote calls to a JSON gateway and hands each reply to a callback as AMF-shaped values.
 * InitializeAMF stores the gateway URL and has to run before CallAMF. CallAMF starts a coroutine
 * that posts the method and params, waits for the reply and converts the parsed JSON: objects
 * become AMFObject hashtables, arrays object[], numbers int, long or double. ParseAMFObject and
 * ParseSystemObjectArray then hand such values to a callback entry by entry. Only the first
 * instance is kept; a later one destroys its own GameObject in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;
using AMF;

public class AMFHelper : MonoBehaviour
{
	private static AMFHelper _instance = null;
	private string gatewayUrl;

	public bool isAMFServiceActive { get; private set; }

	public delegate void response(object value, string key);	//value of a reply, and its key (the method name for a whole reply)

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
	}

	public static AMFHelper GetInstance()
	{
		return _instance;
	}

	public void InitializeAMF(string url, response onComplete)
	{
		gatewayUrl = url;
		isAMFServiceActive = !string.IsNullOrEmpty(url);
		if (isAMFServiceActive)
		{
			onComplete(url, "InitializeAMF");
		}
		else
		{
			Debug.Log("ERROR:: no AMF gateway");
		}
	}

	public void CallAMF(string remoteMethod, string jsonParams, response callback)
	{
		StartCoroutine(callAMF(remoteMethod, jsonParams, callback));
	}

	/// Posts {"method":..,"params":..} to the gateway; the JSON reply goes to the callback as AMF values, keyed by the method
	private IEnumerator callAMF(string remoteMethod, string jsonParams, response callback)
	{
		// jsonParams is spliced in unquoted, so it must already be JSON text, for example
		// {"id":1}.
		byte[] body = Encoding.UTF8.GetBytes("{\"method\":\"" + remoteMethod + "\",\"params\":" + jsonParams + "}");
		using WWW www = new WWW(gatewayUrl, body);

		yield return www;

		// On a transport error the callback is not called at all.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ERROR:: " + remoteMethod + " " + www.error);
			yield break;
		}
		object value;
		using (JsonDocument doc = JsonDocument.Parse(www.text))
		{
			value = ToAMFValue(doc.RootElement);
		}
		callback(value, remoteMethod);
	}

	static object ToAMFValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				AMFObject obj = new AMFObject();
				foreach (JsonProperty p in element.EnumerateObject())
				{
					obj[p.Name] = ToAMFValue(p.Value);
				}
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement e in element.EnumerateArray())
				{
					list.Add(ToAMFValue(e));
				}
				return list.ToArray();
			case JsonValueKind.Number:
				int i;
				long l;
				// Uses the smallest type that fits: 7 gives int, 3000000000 gives long, 1.5 gives
				// double.
				if (element.TryGetInt32(out i)) return i;
				if (element.TryGetInt64(out l)) return l;
				return element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
		}
		// JSON null and any other kind give null.
		return null;
	}

	// skipNull: entries without a value are not passed on
	public void ParseAMFObject(object amfObject, response callback, bool skipNull = true)
	{
		foreach (DictionaryEntry entry in (Hashtable)amfObject)
		{
			if (entry.Value != null || !skipNull)
			{
				callback(entry.Value, (string)entry.Key);
			}
		}
	}

	// elements have no key of their own: they are passed with an empty key
	public void ParseSystemObjectArray(object objectArray, response callback, bool skipNull = true)
	{
		foreach (object element in (object[])objectArray)
		{
			if (element != null || !skipNull)
			{
				callback(element, string.Empty);
			}
		}
	}
}
