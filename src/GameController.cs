/*
 * Runs the camera ghost hunt. The first device camera feeds a RawImage, and a search sets a random
 * tilt target that the smoothed Z acceleration must match while a lamp belt shows how close it is.
 * A match fades in a random ghost, after which a screenshot earns a coin. The shot is cropped to
 * photoRect, kept in GameParameters.photo and passed to the native share sheet. Awake reads
 * purchase flags from PlayerPrefs to add bought ghosts and frames and to apply VIP fade speed and
 * opacity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class GameController : SC_Game
{
    private WebCamTexture webCamTexture;

    public RawImage imgCam;

    public Sprite[] boughtGhosts;
    public Sprite[] boughtFrames;
    public List<Sprite> gosts;
    public List<Sprite> borders;

	public Image imgGhost;
	public Image imgBorder;
	public Canvas canv;
	public Image photoRect;

	public GameObject lampBelt;
	public Image[] lamps;
	public Sprite[] lampStatus;

	bool isSearching;
	float searchableValue;
	float currentValue;
    float velocity;
    bool coinAvaliable;

	public GameObject dummy;

	public Texture2D _texture;

    [SerializeField]
    private string             m_shareMessage              = "share message";
    [SerializeField]
    private eShareOptions[]     m_excludedOptions           = new eShareOptions[0];

	private void Awake()
	{
		base.Awake();
		GameParameters.changeTime = 1;
		GameParameters.ghostVisible = 0.8f;
        // Only indexes 0 and 1 are checked, so boughtFrames and boughtGhosts need at least two
        // entries; the "frmae_" and "ghost_" keys are the ones SC_Shop writes.
        for (int i = 0; i < 2; i++) //проверка куплены ли какие-то рамки или босчики
        {
            if (PlayerPrefs.GetInt("frmae_" + i, 0) == 1) //рамка i куплена
            {
                borders.Add(boughtFrames[i]);
            }
        }
        for (int j = 0; j < 2; j++) //проверка куплены ли какие-то рамки или босчики
        {
            if (PlayerPrefs.GetInt("ghost_" + j, 0) == 1) //босчик j куплен
            {
                gosts.Add(boughtGhosts[j]);
            }
        }
        // VIP halves the fade time from 1 to 0.5 seconds and shows ghosts fully opaque instead of
        // at 0.8 alpha.
        if (PlayerPrefs.GetInt("vip", 0) == 1)   //куплено VIP-членство
        {
            GameParameters.changeTime = 0.5f;
            GameParameters.ghostVisible = 1;
        }
		if (GameParameters.ghostDetected)
		{
			GameParameters.ghostDetected = false;
			// StartCoroutine runs ShowGhost up to its first yield at once, and ShowGhost reads
			// changeTime before that yield, so this ghost fades over 0.3 seconds and the saved
			// time can be restored right after.
			float timeSafe = GameParameters.changeTime;
			GameParameters.changeTime = 0.3f;
			StartCoroutine(ShowGhost());
			GameParameters.changeTime = timeSafe;
		}
	}

    void Start()
    {
		InitCam();
    }

    void InitCam()
    {
        // Uses the first listed camera, so at least one device must exist.
        webCamTexture = new WebCamTexture(WebCamTexture.devices[0].name);

        if (webCamTexture != null)
        {
            print(webCamTexture.width + " " + webCamTexture.height);
            Debug.Log("Camera devices:");
            foreach (WebCamDevice device in WebCamTexture.devices)
            {
                Debug.Log(device.name);
            }
            imgCam.texture = webCamTexture;

            imgCam.material.mainTexture = webCamTexture;

            webCamTexture.Play();

			StartCoroutine (Color2Target(imgCam.gameObject, Color.white, 3));

        }

    }

	/// <summary>
	/// Fades the Image or RawImage on comp toward cTarg, one step per frame. The Lerp weight t/time
	/// falls from 1 to 0; e.g. with time 2, after 0.5 s the color is three quarters start. Clamping
	/// t to 0 makes the last frame land exactly on cTarg, and a RawImage color wins as the start if
	/// both exist.
	/// </summary>
	IEnumerator Color2Target(GameObject comp, Color cTarg, float time)
	{
		Image img = comp.GetComponent<Image>();
		RawImage rImg = comp.GetComponent<RawImage>();
		Color start = Color.white;
		Color res = Color.white;
		if (img != null)
		{
			start = img.color;
		}
		if (rImg !=null)
		{
			start = rImg.color;
		}
		float t = time;
		while (t>0)
		{
			t -= Time.deltaTime;
			if (t<0)
			{
				t = 0;
			}
			res = Color.Lerp(cTarg, start, t/time);
			if (img != null)
			{
				img.color = res;
			}
			if (rImg != null)
			{
				rImg.color = res;
			}
			yield return null;
		}

	}
		
    protected override void  GameUpdate()
    {
        if (isSearching)
        {
			// 0.8 is the smoothing time in seconds.
			currentValue = Mathf.SmoothDamp (currentValue, Input.acceleration.z, ref velocity, 0.8f);
			Debug.Log(Input.acceleration.z);
			Debug.Log (searchableValue);
			// Error is the gap between target and smoothed tilt, capped at 1; e.g. target 0.4 and
			// current 0.1 give err 0.3 and a belt value of 0.7.
			float err = Mathf.Clamp01 (Mathf.Abs (searchableValue - currentValue));
			Debug.Log (err);
			SetBeltValue (1 - err);
			// Searching stops on a match within 0.001, so each search shows one ghost.
			if (err < 0.001f)
			{
				StartCoroutine(ShowGhost());
				isSearching = false;
			}
        }
    }

    protected override void  GameFixedUpdate()
    {
    }


	public void BtnSearchGhost_Click()
	{
		StartCoroutine (HideGhost());
		isSearching = true;
		searchableValue = UnityEngine.Random.Range (-0.9f, 0.9f);
		currentValue = 0;
		SetBeltValue (0);
		lampBelt.SetActive (true);
	}

	/// <summary>
	/// Lights the first round(val × lamps.Length) lamps and resets the rest; e.g. 10 lamps and val
	/// 0.73 light lamps 0–6 and clear 7–9.
	/// </summary>
	void SetBeltValue(float val)
	{
		int lt = Mathf.RoundToInt (val*lamps.Length);
		if (lt>0)
		{
			for (int i=1; i<=lt; i++)
			{
				lamps[i-1].sprite = lampStatus[1];
			}
		}
		if (lt<lamps.Length)
		{
			for (int i = lt; i<lamps.Length; i++)
			{
				lamps[i].sprite = lampStatus[0];
			}
		}
	}

	IEnumerator HideGhost()
	{
		float time = GameParameters.changeTime;
		StartCoroutine (Color2Target(imgGhost.gameObject, new Color(1, 1, 1, 0), time));
		yield return new WaitForSeconds (time);
        coinAvaliable = false;
    }

	IEnumerator ShowGhost()
	{
		float time = GameParameters.changeTime;
        //выбор призрака случайный
        imgGhost.sprite = gosts[UnityEngine.Random.Range(0, gosts.Count)];
		//параметры отрисовки призрака
		float sc = UnityEngine.Random.Range(0.6f, 1f);
		float inv = (UnityEngine.Random.value < 0.5f) ? 1 : -1; //возможность отзеркаливания призрака
		imgGhost.transform.localScale = new Vector3(sc*inv, sc, sc);
		// Radius 100/sc pushes smaller ghosts farther out: sc 1 stays within 100 units of center,
		// sc 0.6 within about 167.
		imgGhost.transform.localPosition = UnityEngine.Random.insideUnitCircle * 100/(sc);
		//отображение призрака
		StartCoroutine (Color2Target(imgGhost.gameObject, new Color(1, 1, 1, GameParameters.ghostVisible), time));
		yield return new WaitForSeconds (time);
        // A coin is available only after the fade-in time has passed, and the belt hides one fade
        // time later.
        coinAvaliable = true;
		yield return new WaitForSeconds (time);
		lampBelt.SetActive (false);
	}

    //смена рамки
	public void NextBorder()
	{
        // IndexOf gives -1 when the current sprite is not in borders, which selects index 0;
        // Repeat wraps the last index to 0, e.g. 2 of 3 becomes 0.
        int nb = borders.IndexOf(imgBorder.sprite);
        nb = (int)Mathf.Repeat(nb+1, borders.Count);
        imgBorder.sprite = borders[nb];
	}

    public void TakeScreenshot_Click()
    {
        if (coinAvaliable)
        {
            GameParameters.coins++;
            PlayerPrefs.SetInt("coins", GameParameters.coins);
            PlayerPrefs.Save();
        }
        StartCoroutine(TakeScreenshot());
    }

	public IEnumerator TakeScreenshot()
	{
		// Waiting for end of frame lets ReadPixels read the rendered screen, and the capture is
		// taken before dummy is turned on.
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D (Screen.width, Screen.height);
		texture.ReadPixels(new Rect(0, 0, Screen.width,Screen.height), 0, 0);
		texture.Apply();

		dummy.SetActive(true);
		yield return new WaitForEndOfFrame();
		Rect rec = photoRect.rectTransform.rect;

		print(photoRect.rectTransform.rect);

		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, photoRect.rectTransform.position);
        Vector2 of = new Vector2(photoRect.rectTransform.rect.width / 2 * canv.scaleFactor, photoRect.rectTransform.rect.height / 2 * canv.scaleFactor );
        // Subtracting half the rect size, scaled to pixels by the canvas factor, gives the rect's
        // lower-left screen corner; this holds only when its pivot is centered.
        Vector2 offS = new Vector2(pos.x - of.x, pos.y - of.y);
        
        print(pos);
        print(of);
        print(offS);
        int wdt = Mathf.CeilToInt(rec.width * canv.scaleFactor);
        int hgt = Mathf.CeilToInt(rec.height * canv.scaleFactor);
        if (_texture != null) Destroy(_texture);
        _texture = new Texture2D( wdt, hgt );
        int ox = (int)offS.x,
            oy = (int)offS.y;
        for (int i = 0; i < wdt; i++)
            for (int j = 0; j < hgt; j++) {
                _texture.SetPixel(i, j, texture.GetPixel(i + ox, j + oy));
        
        }
        Destroy(texture);

        _texture.Apply();
        GameParameters.photo = _texture;

        NPBinding.Sharing.ShareScreenShot(m_shareMessage, m_excludedOptions, FinishedSharing);
        yield return new WaitForSeconds(0.2f);
        dummy.SetActive(false);
	}

    void OnDisable()
    {
        if (webCamTexture != null)
        {
            webCamTexture.Stop();
        }
        webCamTexture = null;
        imgCam.texture = null;
        imgCam.material.mainTexture = null;
    }

    private void FinishedSharing(eShareResult _result)
    {}

}
