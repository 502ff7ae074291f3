/*
 * Fetches a promo once per app run: it posts the game id, platform and completed level count as
 * JSON, downloads the returned image, and shows it as a clickable banner that fades in and opens
 * the returned link. The response and texture are cached in static fields, so later instances
 * reuse them without network calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System.Text;
using DG.Tweening;

public class FenladexPromoArea : MonoBehaviour {

	public class PromoReq {
		public string gameId;
		public string platform;
		public int levels;
	}

	public class PromoResp {
		public string img;
		public string url;
	}
	
	public RawImage ImageContainer;
	public Button Button;
	public string GameId = "GameName";

	public static Texture2D CacheImage;
	public static PromoResp CacheResponse;
	
	// Use this for initialization
	IEnumerator Start () {
		
		// A cached response with no image, because a field was empty or the image failed to load,
		// still stops further requests this run.
		if (CacheResponse != null)
		{
			if (CacheImage != null)
			{
				HandleResponse(CacheResponse, CacheImage);
			}
			yield break;
		}

		string url = "https://promobackend.example/promo";
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		PromoReq req = new PromoReq{gameId = GameId, platform = Application.platform.ToString(), levels = Dependencies.Get<Persistent>().LevelCompleteCount};
		string json = JsonMapper.ToJson(req);
		WWW www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// it worked
			PromoResp resp = JsonMapper.ToObject<PromoResp>(www.text);
			CacheResponse = resp;
			// The banner is shown only when both the image and the link are present.
			if (! string.IsNullOrEmpty(resp.img) && ! string.IsNullOrEmpty(resp.url))
			{
				WWW imgReq = new WWW(resp.img);
				yield return imgReq;
				Texture2D tex = new Texture2D(2, 2);
				if (string.IsNullOrEmpty(imgReq.error) && tex.LoadImage(imgReq.bytes))
				{
					CacheImage = tex;
					HandleResponse(resp, tex);
				}
			}
		}
		else
		{
			Debug.Log("Failed to download FenladexPromo error:" + www.error);
		}

	}

	private void HandleResponse(PromoResp resp, Texture2D texture)
	{
		ImageContainer.gameObject.SetActive(true);
		Button.gameObject.SetActive(true);
		ImageContainer.texture = texture;
		Button.onClick.AddListener(() => {Application.OpenURL(resp.url);});

		Color c = ImageContainer.color;
		// Starts fully transparent so DOFade brings alpha to 1 over half a second; SetUpdate(true)
		// runs the fade on unscaled time.
		c.a = 0;
		ImageContainer.color = c;
		ImageContainer.DOFade(1, 0.5f).SetUpdate(true);
	}
}
