/*
 * Static helpers for HTTP GET and multipart POST that share one lazily created HttpClient and
 * return response bodies as strings; GetStreamFromString builds stream parts for Post.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

namespace Defiance {
// Helper http class with static methods for get/post
public static class HttpClientHelper {

    static HttpClient _client;
    static HttpClient client {
        get {
            if(_client == null)
            {
                _client = new HttpClient();
                // Set only when the client is first created; ServicePointManager.SecurityProtocol
                // is global, so it also affects other .NET HTTP code in the process.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls;
            }
            return _client;
        }
    }

    /// <summary>Might not actually destroy the http client when game is closed ><.</summary>
    private static void Destroy()
    {
        _client?.Dispose();
    }
    #region Helper methods

    /// <summary>
    /// Writes the string with StreamWriter's default UTF-8 encoding and rewinds to position 0 so
    /// the reader starts at the first byte. The writer is left undisposed, because disposing it
    /// would close the returned stream.
    /// </summary>
    public static Stream GetStreamFromString(string input)
    {
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        writer.Write(input);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

        #endregion

        #region Network methods

        /// <summary> Do GET request and returns json string.</summary>
        public static async Task<string> Get(string url)
        {
            // GetStringAsync throws HttpRequestException on a non-success status; Result is read
            // only after the await, so it does not block.
            var request = client.GetStringAsync(url);

            await request;

            return request.Result;
        }


        /// <summary>
        /// Do POST request and returns json string with additional assets 
        /// </summary>
        /// <param name="assets"> Should container {string name, stream file stream, byte[] filebytes, serializable_object data } </param>
        public static async Task<string> Post(string url, Dictionary<string, System.Object> assets)
		{
			MultipartFormDataContent formData = new MultipartFormDataContent();

			foreach (var idValuePair in assets)
			{
				// Null values are skipped, which leaves their key out of the form.
				if (idValuePair.Value == null) continue;

				
				HttpContent fileSection = null;
				if (idValuePair.Value is Stream) {
					fileSection = new StreamContent(idValuePair.Value as Stream);
				}
				else if (idValuePair.Value is byte[]) {
					fileSection = new ByteArrayContent(idValuePair.Value as byte[]);
				}
				else {
					// Any other object is sent as its ToString text.
					fileSection = new StringContent (idValuePair.Value.ToString ());
				}

                
                if(fileSection != null)
                {
                    // String parts get only a field name; stream and byte parts also use the key
                    // as the file name, which makes them file uploads.
                    if(fileSection is StringContent)
                        formData.Add(fileSection, idValuePair.Key);
                    
                    else
                        formData.Add(fileSection, idValuePair.Key, idValuePair.Key);
                    
                }
            }

            var request = client.PostAsync(url, formData);

            await request;

            // A failed status logs an error and returns null instead of throwing, unlike Get.
            if (!request.Result.IsSuccessStatusCode)
            {
                DLogger.Error(534, $"Failed to successfully POST to {url} with {formData}", tags: ProcessTag.Network);
                return null;
            }

            return await request.Result.Content.ReadAsStringAsync();
        }
        
        #endregion
    }
}
