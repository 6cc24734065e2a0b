/*
 * Saves the image this object's camera renders into its target texture as a PNG file named
 * mapScreenshot.png, with the path resolved against the working directory.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PNGUploader : MonoBehaviour
{
   private Camera textureCam;
   void Start()
   {
      textureCam = GetComponent<Camera>();
   }

   public void Save()
   {
      SaveToFile(textureCam.targetTexture, "mapScreenshot.png");
   }

   public void SaveToFile(RenderTexture renderTexture, string name)
   {
      // ReadPixels copies from the active render texture, so the target is made active here and
      // the previous one is restored afterwards.
      RenderTexture lastRT = RenderTexture.active;
      RenderTexture.active = renderTexture; 
      var texture2d = new Texture2D(renderTexture.width, renderTexture.height);
      texture2d.ReadPixels(new Rect(0, 0, texture2d.width, texture2d.height), 0, 0);
      byte[] bytes = texture2d.EncodeToPNG();
      File.WriteAllBytes(name, bytes);
      Destroy(texture2d);

      RenderTexture.active = lastRT;
   }
}
