// Part of a plain stand-in of the Unity engine: WWW (a real HTTP request through HttpClient) and WWWForm.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		List<string> m_Names = new List<string>();
		List<byte[]> m_Values = new List<byte[]>();
		List<string> m_FileNames = new List<string>();
		List<string> m_Types = new List<string>();
		bool m_Multipart;
		string m_Boundary = Guid.NewGuid().ToString("N").Substring(0, 24);

		public WWWForm() {}

		public void AddField(string fieldName, string value)
		{
			Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"");
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			Add(fieldName, contents ?? new byte[0], fieldName + ".dat", "application/octet-stream");
			m_Multipart = true;
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			m_Names.Add(name);
			m_Values.Add(value);
			m_FileNames.Add(fileName);
			m_Types.Add(type);
		}

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				for (int i = 0; i < m_Names.Count; i++)
				{
					if (m_Multipart)
					{
						string head = "--" + m_Boundary + "\r\nContent-Type: " + m_Types[i] + "\r\nContent-disposition: form-data; name=\"" + m_Names[i] + "\"";
						if (m_FileNames[i] != null) head += "; filename=\"" + m_FileNames[i] + "\"";
						Write(ms, Encoding.UTF8.GetBytes(head + "\r\n\r\n"));
						Write(ms, m_Values[i]);
						Write(ms, Encoding.UTF8.GetBytes("\r\n"));
					}
					else
					{
						string pair = (i > 0 ? "&" : "") + WebUtility.UrlEncode(m_Names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(m_Values[i]));
						Write(ms, Encoding.UTF8.GetBytes(pair));
					}
				}
				if (m_Multipart) Write(ms, Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n"));
				return ms.ToArray();
			}
		}

		static void Write(MemoryStream ms, byte[] b) { ms.Write(b, 0, b.Length); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		Texture2D m_Texture;

		public WWW(string url) { Start(url, null); }

		public WWW(string url, WWWForm form) { Start(url, form); }

		void Start(string url, WWWForm form)
		{
			HttpRequestMessage req;
			try
			{
				req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null)
				{
					req.Content = new ByteArrayContent(form.data);
					foreach (DictionaryEntry h in form.headers)
					{
						if (!req.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()))
							req.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Done = true;
				return;
			}
			CancellationToken token = m_Cancel.Token;
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage res = await s_Client.SendAsync(req, token))
					{
						m_Bytes = await res.Content.ReadAsByteArrayAsync(token);
						if (!res.IsSuccessStatusCode)
							m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					m_Error = e.Message;
				}
				finally
				{
					req.Dispose();
					m_Done = true;
				}
			});
		}

		public bool isDone { get { return m_Done; } }

		public string error { get { return m_Done ? m_Error : null; } }

		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }

		/// <summary>
		/// Only the image's size is read from its header here, and the pixels stay blank, unlike
		/// Unity, which decodes the downloaded PNG or JPEG into the texture.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (!m_Done) return null;
				if (m_Texture == null)
				{
					int w, h;
					ImageSize(m_Bytes, out w, out h);
					m_Texture = new Texture2D(w, h);
				}
				return m_Texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (!m_Done || tex == null) return;
			int w, h;
			ImageSize(m_Bytes, out w, out h);
			// The texture is only resized and blanked here. Unity decodes the image's pixels into
			// it.
			tex.SetSize(w, h);
		}

		public void Dispose()
		{
			if (!m_Done) m_Cancel.Cancel();
			m_Bytes = new byte[0];
		}

		// The size from a PNG or JPEG header; anything else is 8 x 8, as the engine's placeholder.
		internal static void ImageSize(byte[] b, out int w, out int h)
		{
			w = 8; h = 8;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
			int i = 2;
			while (i + 9 < b.Length && b[i] == 0xFF)
			{
				int m = b[i + 1];
				int len = (b[i + 2] << 8) | b[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = (b[i + 5] << 8) | b[i + 6];
					w = (b[i + 7] << 8) | b[i + 8];
					return;
				}
				i += 2 + len;
			}
		}
	}
}
