/*
 * Sends an HTTP POST through JavaConnector and exposes the reply once a later callback delivers
 * it. Each constructor call takes the next id from a static counter, registers the instance in a
 * static pending table under that id, and passes url, body, headers and content type on.
 * OnResponse finds the instance by id, removes it, and fills in headers, text and error. Callers
 * poll isDone until that callback has run.
 */
using System;
using System.Collections;

public class MyWWW {

    private int _id;
    private bool _isDone = false;
    private string _url;
    private string _text;
    private string _error;
    /// <summary>
    /// Maps request id to instance; OnResponse removes entries, and an id not present there is
    /// ignored.
    /// </summary>
    private static Hashtable pending = new Hashtable();
    /// <summary>
    /// Pre-incremented before use, so the first request gets id 1.
    /// </summary>
    private static int lastId = 0;

    public MyWWW(string url, byte[] postData, Hashtable headers) 
        : this(url, postData, headers, "application/x-www-form-urlencoded") {
    }

    public MyWWW(string url, string json, Hashtable headers)
        : this(url, System.Text.Encoding.UTF8.GetBytes(json), headers, "application/json") {
    }

    public MyWWW(string url, byte[] postData, Hashtable headers, string contentType) {
        _id = ++lastId;
        // Registered before sending, so the id can already be found when OnResponse runs.
        pending.Add(_id, this);
        _url = url;
        // Headers become two parallel arrays in the same order; a value that is not a string makes
        // the cast below throw.
        string[] headerKeys = new string[headers.Count];
        headers.Keys.CopyTo(headerKeys, 0);
        string[] headerValues = new string[headers.Count];
        for (int i = 0; i < headerKeys.Length; i++) {
            headerValues[i] = (string)headers[headerKeys[i]];
        }
        SendRequestAndroid(_id, url, postData, headerKeys, headerValues, contentType);
    }

    public bool isDone {
        get { return _isDone; }
    }

    public string url {
        get { return _url; }
    }

    public string text {
        get { return _text; }
    }

    public string error {
        get { return _error; }
    }
    
    private Hashtable _responseHeaders = new Hashtable();
    public Hashtable responseHeaders {
        get { return _responseHeaders; }
    }
    
    public static void OnResponse(int id, string[] headerKeys, string[] headerValues, string responseBody, string error) {
        MyWWW www = (MyWWW)pending[id];
        if (www == null) {
            return;
        }
        pending.Remove(id);
        // Reads headerValues by the length of headerKeys; a repeated key keeps its last value.
        for (int i = 0; i < headerKeys.Length; i++) {
            www.responseHeaders[headerKeys[i]] = headerValues[i];
        }
        www._text = responseBody;
        www._error = error;
        // Set last, so a poller that sees isDone finds text and error already filled.
        www._isDone = true;
    }
    
    static void SendRequestAndroid(int id, string url, byte[] postData, string[] headerKeys, string[] headerValues, string contentType) {
        ESDebug.Log("SendRequestAndroid = " + url);
        JavaConnector.CallSendRequest(id, url, postData, headerKeys, headerValues, contentType);
    }
    
}
