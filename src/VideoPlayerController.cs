/*
 * Plays a downloaded video on a skybox material. It shows the matching still image first and
 * switches the skybox to the render texture once the VideoPlayer has prepared and started playing.
 * Both files are found in the static VideoFileManifest by fileName followed by .mp4 or .jpg, so
 * VideoFileManifest.Init must run before Start. Until playback starts, preparation is retried
 * every five seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using System.Linq;



[RequireComponent(typeof(VideoPlayer))]
public class VideoPlayerController : MonoBehaviour
{
    public Material skybox;
    public RenderTexture rendertexture;
    public string fileName = "";
    public int videoIndex = -1;

    VideoPlayer videoPlayer;

    IEnumerator Start()
    {
        rendertexture.Release();

        videoPlayer = GetComponent<VideoPlayer>();

        // FirstOrDefault returns null when no entry name contains fileName followed by ".mp4", and
        // GetVideoPath then throws.
        videoPlayer.url = VideoFileManifest.videoFileManifest.videoFiles.FirstOrDefault(x => x.videoFileName.Contains(fileName + ".mp4")).GetVideoPath();
        // Subscribed before Prepare so that the completion callback is in place when preparation
        // finishes.
        videoPlayer.prepareCompleted += VideoPlayer_prepareCompleted;
        videoPlayer.Prepare();


        // LoadImageIntoTexture resizes the texture to the loaded image, so the starting 4x4 size
        // does not limit the image.
        Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        Debug.Log("file://" + VideoFileManifest.videoFileManifest.videoFiles.FirstOrDefault(x => x.videoFileName.Contains(fileName + ".jpg")).GetVideoPath());
        using (WWW www = new WWW("file://" + VideoFileManifest.videoFileManifest.videoFiles.FirstOrDefault(x => x.videoFileName.Contains(fileName + ".jpg")).GetVideoPath()))
        {
            yield return www;

            www.LoadImageIntoTexture(tex);
            skybox.mainTexture = tex;
        }

        // Every five seconds without playback, the render texture is cleared and the video is
        // prepared again; prepareCompleted then calls Play.
        while (!videoPlayer.isPlaying)
        {
            yield return new WaitForSeconds(5);
            if (videoPlayer.isPlaying)
                yield break;
            rendertexture.Release();
            videoPlayer.url = VideoFileManifest.videoFileManifest.videoFiles.FirstOrDefault(x => x.videoFileName.Contains(fileName + ".mp4")).GetVideoPath();
            videoPlayer.Prepare();
        }

        yield return null;
    }

    /// <summary>
    /// Start does not run again when the component is re-enabled, so the video stays stopped after
    /// a disable.
    /// </summary>
    private void OnDisable()
    {
        videoPlayer.Stop();
        rendertexture.Release();
    }

    void OnDestroy()
    {
        videoPlayer.Stop();
        videoPlayer.prepareCompleted -= VideoPlayer_prepareCompleted;
        rendertexture.Release();
    }

    /// <summary>
    /// set skybox after initializing
    /// </summary>
    private void VideoPlayer_prepareCompleted(VideoPlayer source)
    {
        videoPlayer.Play();
        Debug.Log("<Color=green>Frame ready</Color>");
        // The skybox switches from the still image to the video texture only now, so the image
        // stays visible until playback begins.
        skybox.mainTexture = rendertexture;
    }

    private void OnValidate()
    {
        // Fills videoPlayer in the editor as well, where Start has not run.
        videoPlayer = GetComponent<VideoPlayer>();
    }
}
