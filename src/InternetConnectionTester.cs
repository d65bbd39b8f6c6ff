/*
 * Reports a connection when a request to address returns a status from 200 to 298 and reports none
 * when the status is outside that range or the request throws.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

public class InternetConnectionTester {
	public string address = "http://google.com";
		
	public bool HasConnection() {
		string res = GetHtmlFromUrl(address);
		return res != string.Empty;
	}
	
	private string GetHtmlFromUrl(string resource) {
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		
		try {
			using(HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				Debug.Log((int)resp.StatusCode);
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
					{
						// All 80 chars of the buffer are appended even when fewer arrive, so any
						// successful response yields a non-empty string.
						char[] cs = new char[80];
						sr.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							html += ch;
						}
					}
				}
			}
		}
		catch(Exception) { // problem loading page.
			return string.Empty;
		}
		
		return html;
	}
}
