// Stand-in for the Unity engine: WWWForm, the fields and files of a form that WWW posts.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		sealed class Part
		{
			public string field;
			public byte[] data;
			public string fileName;	// null for a plain field
			public string mimeType;
		}

		readonly List<Part> parts = new List<Part>();
		bool hasBinary;

		public void AddField(string fieldName, string value)
		{
			parts.Add(new Part { field = fieldName, data = Encoding.UTF8.GetBytes(value ?? string.Empty) });
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			string mime = fileName != null && fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
				? "image/png" : "application/octet-stream";
			parts.Add(new Part { field = fieldName, data = contents ?? new byte[0], fileName = fileName ?? "file.dat", mimeType = mime });
			hasBinary = true;
		}

		// The request body: form-urlencoded for fields alone, multipart/form-data once a file is added.
		internal HttpContent CreateContent()
		{
			if (!hasBinary)
			{
				List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
				foreach (Part p in parts)
					pairs.Add(new KeyValuePair<string, string>(p.field, Encoding.UTF8.GetString(p.data)));
				return new FormUrlEncodedContent(pairs);
			}
			MultipartFormDataContent multipart = new MultipartFormDataContent();
			foreach (Part p in parts)
			{
				ByteArrayContent content = new ByteArrayContent(p.data);
				// Set by hand, as a browser writes it (no filename*= part).
				ContentDispositionHeaderValue disposition = new ContentDispositionHeaderValue("form-data");
				disposition.Name = "\"" + p.field + "\"";
				if (p.fileName != null)
				{
					disposition.FileName = "\"" + p.fileName + "\"";
					content.Headers.ContentType = new MediaTypeHeaderValue(p.mimeType);
				}
				content.Headers.ContentDisposition = disposition;
				multipart.Add(content);
			}
			return multipart;
		}
	}
}
