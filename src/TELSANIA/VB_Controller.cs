/*
 * Keeps one persistent controller across scenes that fetches promotional content from a remote
 * endpoint, turns it into sprites, texts and links held in static fields, and rotates which item
 * is current over time. Start picks a path by isMobile: on mobile it requests mobile ads, forces
 * landscape and calls googleAds.Init; otherwise it sends a tracking call and requests media
 * buttons and web ads. Every request wraps a query object under a "php" key, passes it through
 * Encryption.encrypt and posts the result, and replies are decrypted the same way and parsed with
 * SimpleJSON. Image downloads run in their own coroutines that fill array slots and raise static
 * change events, and LateUpdate advances each list's current index and raises the same events, so
 * UI scripts only subscribe and read the static data. The public Open methods build site URLs with
 * campaign query parameters from the serialized site, game and link names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace TELSANIA
{
    public class VB_Controller : MonoBehaviour
    {
        private const string callUrl = "http://api.gameportal.example/";
        /// <summary>
        /// Endpoint that every request coroutine in this class posts its encrypted form to.
        /// </summary>
        private const string callUrlPhp = "http://api.gameportal.example/get.php";

        /// <summary>
        /// Selects the publishing site; its enum name, lowercased or as written, is inserted into
        /// the site URLs and texts built below, and Awake sets isVitality from it.
        /// </summary>
        private enum WebSiteEnum
        {
            GarvaZo,
            EvneTix
        }

        [Header("Site Publicat")]
        [SerializeField]
        private WebSiteEnum WebSite = default(WebSiteEnum);

        [Header("Nume Joc"), SerializeField]
        private string GameName = default(string);

        [Header("Nume Link (numele cu line)"), SerializeField]
        private string NameLink = default(string);

        [Header("ID Joc"), SerializeField]
        private string GameID = default(string);

        /// <summary>
        /// Initialized in Start only on the mobile path and destroyed in OnDestroy.
        /// </summary>
        [Header("ID Reclame")]
        public GoogleMobile_Ads googleAds = default(GoogleMobile_Ads);

        [Space(20)]
        public Texture2D cursorHand = default(Texture2D);

        /// <summary>
        /// Singleton reference set in Awake; the button and preloader scripts reach the
        /// controller's instance methods only through it.
        /// </summary>
        public static VB_Controller instance;
        private bool initialized;
        private bool isOnMobile;
        private bool isOnline;

        /// <summary>
        /// Raised whenever a media button sprite arrives, from a download or from the bundled
        /// fallback; LateUpdate never raises it.
        /// </summary>
        public delegate void OnMediaBtnChangeEvent();
        public static event OnMediaBtnChangeEvent OnMediaBtnChange;
        /// <summary>
        /// Null until GetLinks succeeds; links and sprites are parallel arrays indexed by button,
        /// with null sprites for images not yet loaded.
        /// </summary>
        public static ObjectsWWW mediaButtons;

        /// <summary>
        /// Raised when a web image ad arrives, and at most once per LateUpdate when any web text or
        /// image list advances.
        /// </summary>
        public delegate void OnAdsWebChangeEvent();
        public static event OnAdsWebChangeEvent OnAdsWebChange;
        public static ObjectsWWW adsTextWeb;
        /// <summary>
        /// One rotating list per image-ad group from the web-ads reply.
        /// </summary>
        public static Objects2DWWW adsImageWeb;

        /// <summary>
        /// Raised when a big mobile image arrives and when LateUpdate moves to a loaded big image.
        /// </summary>
        public delegate void OnAdsBigMobileChangeEvent();
        public static event OnAdsBigMobileChangeEvent OnAdsBigMobileChange;
        public static ObjectsWWW adsImageBigMobile;

        /// <summary>
        /// Raised when a small mobile image arrives and when LateUpdate moves to a loaded small
        /// image.
        /// </summary>
        public delegate void OnAdsSmallMobileChangeEvent();
        public static event OnAdsSmallMobileChangeEvent OnAdsSmallMobileChange;
        public static ObjectsWWW adsImageSmallMobile;

        [HideInInspector]
        public bool blockedWebsite;
        private static string domain;
        /// <summary>
        /// Set during each web LateUpdate so that several advances in one frame raise
        /// OnAdsWebChange only once.
        /// </summary>
        private bool change;

        public static string deviceUniqueIdentifierEncryption = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Static so that isGarvaZo can answer without an instance; true until Awake sets it from
        /// WebSite.
        /// </summary>
        public static bool isVitality = true;

        /// <summary>
        /// One rotating list: delay is the seconds an item stays current, time is the Time.time
        /// after which LateUpdate may advance, current is the index of the item shown, and sprites,
        /// texts and links are parallel arrays by item index. Not every list fills every array.
        /// </summary>
        public class ObjectsWWW
        {
            public float delay;
            public float time;
            public int current;
            public Sprite[] sprites;
            public string[] texts;
            public string[] links;
        }

        /// <summary>
        /// Same as ObjectsWWW but for several independent groups: each array's first index is the
        /// group, and the jagged arrays' second index is the item within that group.
        /// </summary>
        public class Objects2DWWW
        {
            public float[] delay;
            public float[] time;
            public int[] current;
            public Sprite[][] sprites;
            public string[][] texts;
            public string[][] links;
        }

        /// <summary>
        /// A second controller destroys its own GameObject and returns before touching any static
        /// state, so the first instance and its settings stay in charge.
        /// </summary>
        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            // Keeps the controller and its running coroutines alive when scenes are loaded or
            // unloaded.
            DontDestroyOnLoad(gameObject);

            // is on mobile
            isOnMobile = VB_Controller.isMobile();
            // True only for GarvaZo; this is what isGarvaZo returns to the logo and preloader
            // scripts.
            isVitality = WebSite == WebSiteEnum.GarvaZo;
            Application.targetFrameRate = 30;
        }

        void Start ()
        {
            // The flag keeps the requests from being started twice on the same instance.
            if (!initialized)
            {
                initialized = true;

                if (isMobile())
                {
                    StartCoroutine(GetAdsMobile());

                    if (Screen.orientation != ScreenOrientation.Landscape)
                        Screen.orientation = ScreenOrientation.Landscape;
                    googleAds.Init();
                }
                else
                {
                    StartCoroutine(Track());
                    StartCoroutine(GetLinks());
                    StartCoroutine(GetAdsWeb());
                }
            }
        }

        void OnDestroy ()
        {
            googleAds.Destroy();
        }

        /// <summary>
        /// Sends one analytics request with the game ID and the page domain; the coroutine waits
        /// for the reply but reads nothing from it, and a failure is ignored.
        /// </summary>
        private IEnumerator Track()
        {
            // PHP
            JSONClass phpData = new JSONClass();
            phpData["q"] = "web-analytics";
            phpData["gid"] = GameID;
            phpData["domain"] = GetDomain();

            JSONClass jsonData = new JSONClass();
            jsonData["php"] = phpData;

            // encrypt returns an object whose "p" and "tim" fields become the form fields posted
            // below; the same pair comes back in replies and is handed to decrypt. The "t" field
            // is sent as "2" on every request here.
            JSONClass data = Encryption.encrypt(jsonData.ToString());

            WWWForm form = new WWWForm();
            form.AddField("t", "2");
            form.AddField("p", (string) data["p"]);
            form.AddField("tim", (string) data["tim"]);

            WWW www = new WWW(callUrlPhp, form);
            yield return www;
        }

        /// <summary>
        /// Fetches the media button list and builds mediaButtons from the decrypted JSON array, one
        /// entry per element with a lowercased url. With force 0 a bundled sprite is used when the
        /// url matches a known substring and the img address is downloaded otherwise; any nonzero
        /// force downloads img directly.
        /// </summary>
        private IEnumerator GetLinks()
        {
            JSONClass phpData = new JSONClass();
            phpData["q"] = "web-buttons";
            phpData["gid"] = GameID;

            JSONClass jsonData = new JSONClass();
            jsonData["php"] = phpData;

            JSONClass data = Encryption.encrypt(jsonData.ToString());

            WWWForm form = new WWWForm();
            form.AddField("t", "2");
            form.AddField("p", (string) data["p"]);
            form.AddField("tim", (string) data["tim"]);

            WWW www = new WWW(callUrlPhp, form);
            yield return www;

            // A network error or an empty body leaves mediaButtons untouched, and this path makes
            // no retry.
            if (www.error == null && !string.IsNullOrEmpty(www.text))
            {
                // get json all result
                JSONNode resultData = JSON.Parse(www.text);

                // A reply without a tim field is treated as no data.
                if (resultData != null && resultData["tim"] != null)
                {
                    // get decrypt string
                    string dataR = Encryption.decrypt(resultData["tim"], resultData["p"]);

                    // get json data string
                    JSONNode ctx = JSON.Parse(dataR);

                    if (ctx != null && ctx.Count > 0)
                    {
                        mediaButtons = new ObjectsWWW();
                        mediaButtons.links = new string[ctx.Count];
                        mediaButtons.sprites = new Sprite[ctx.Count];

                        for (int i = 0; i < mediaButtons.links.Length; i++)
                        {
                            // Lowercased so the substring checks in SetKnownMediaSprite match
                            // regardless of case; this lowercased string is also what a click
                            // later passes to OpenLink.
                            mediaButtons.links[i] = ctx[i]["url"].Value.ToLower();
                            mediaButtons.sprites[i] = null;

                            if (ctx[i]["force"].AsInt == 0)
                            {
                                // SetKnownMediaSprite returns false once it has queued a bundled
                                // sprite, so the download runs only for urls it does not
                                // recognize.
                                if (SetKnownMediaSprite(i))
                                    StartCoroutine(LoadAsyncAdsWWW(i, 0, ctx[i]["img"].Value, 0));
                            }
                            else
                                StartCoroutine(LoadAsyncAdsWWW(i, 0, ctx[i]["img"].Value, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches web ads; the decrypted reply may hold a text-ads list, an image-ads list of
        /// groups, or both, and each list present replaces the matching static field.
        /// </summary>
        private IEnumerator GetAdsWeb()
        {
            JSONClass phpData = new JSONClass();
            phpData["q"] = "web-ads";
            phpData["gid"] = GameID;

            JSONClass jsonData = new JSONClass();
            jsonData["php"] = phpData;

            JSONClass data = Encryption.encrypt(jsonData.ToString());

            WWWForm form = new WWWForm();
            form.AddField("t", "2");
            form.AddField("p", (string) data["p"]);
            form.AddField("tim", (string) data["tim"]);

            WWW www = new WWW(callUrlPhp, form);
            yield return www;

            if (www.error == null && !string.IsNullOrEmpty(www.text))
            {
                JSONNode resultData = JSON.Parse(www.text);

                if (resultData != null && resultData["tim"] != null)
                {
                    string dataR = Encryption.decrypt(resultData["tim"], resultData["p"]);
                    JSONNode ctx = JSON.Parse(dataR);

                    if (ctx != null && ctx.Count > 0)
                    {
                        if (ctx["text-ads"] != null)
                        {
                            adsTextWeb = new ObjectsWWW();

                            // A missing delay defaults to 3 seconds.
                            if (ctx["text-ads"]["delay"] != null)
                                adsTextWeb.delay = ctx["text-ads"]["delay"].AsFloat;
                            else
                                adsTextWeb.delay = 3;
                            
                            adsTextWeb.time = 0;
                            adsTextWeb.current = 0;
                            // Items are read from child index 1 on, so child 0 is skipped and the
                            // arrays are one shorter than the node: a text-ads node with 4
                            // children gives 3 texts and 3 links.
                            adsTextWeb.links = new string[ctx["text-ads"].Count -1];
                            adsTextWeb.texts = new string[ctx["text-ads"].Count -1];

                            for (int i = 0; i < adsTextWeb.links.Length; i++)
                            {
                                adsTextWeb.links[i] = ctx["text-ads"][i + 1]["link"].Value;
                                adsTextWeb.texts[i] = ctx["text-ads"][i + 1]["value"].Value;
                            }
                        }

                        if (ctx["image-ads"] != null)
                        {
                            adsImageWeb = new Objects2DWWW();
                            // Every group gets its own delay, timer and current index, and its
                            // items follow the same skip-child-0 rule as the text list.
                            adsImageWeb.delay = new float[ctx["image-ads"].Count];
                            adsImageWeb.time = new float[ctx["image-ads"].Count];
                            adsImageWeb.current = new int[ctx["image-ads"].Count];
                            adsImageWeb.links = new string[ctx["image-ads"].Count][];
                            adsImageWeb.sprites = new Sprite[ctx["image-ads"].Count][];

                            for (int i = 0; i < ctx["image-ads"].Count; i++)
                            {
                                // Unlike the single lists, no default is applied here when delay
                                // is missing.
                                adsImageWeb.delay[i] = ctx["image-ads"][i]["delay"].AsFloat;
                                adsImageWeb.time[i] = 0;
                                adsImageWeb.current[i] = 0;
                                adsImageWeb.links[i] = new string[ctx["image-ads"][i].Count -1];
                                adsImageWeb.sprites[i] = new Sprite[ctx["image-ads"][i].Count -1];

                                for (int j = 0; j < adsImageWeb.links[i].Length; j++)
                                {
                                    adsImageWeb.links[i][j] = ctx["image-ads"][i][j + 1]["link"].Value;
                                    adsImageWeb.sprites[i][j] = null;
                                    // Each download targets slot [i][j] with type 1; until it
                                    // finishes that slot stays null and LateUpdate steps past it.
                                    StartCoroutine(LoadAsyncAdsWWW(i, j, ctx["image-ads"][i][j + 1]["url"].Value, 1));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches mobile image ads for the android type, filling adsImageSmallMobile from mini-ads
        /// and adsImageBigMobile from big-ads with the same skip-child-0 layout as the web text
        /// list. Only a network error leads to a retry; an empty or undecodable reply just ends the
        /// coroutine.
        /// </summary>
        private IEnumerator GetAdsMobile()
        {
            JSONClass phpData = new JSONClass();
            phpData["q"] = "mobile-ads";
            phpData["gid"] = GameID;
            phpData["type"] = "android";

            JSONClass jsonData = new JSONClass();
            jsonData["php"] = phpData;

            JSONClass data = Encryption.encrypt(jsonData.ToString());

            WWWForm form = new WWWForm();
            form.AddField("t", "2");
            form.AddField("p", (string) data["p"]);
            form.AddField("tim", (string) data["tim"]);

            WWW www = new WWW(callUrlPhp, form);
            yield return www;

            if (www.error == null)
            {
                // Set on any error-free reply, even one with an empty body.
                isOnline = true;

                if (!string.IsNullOrEmpty(www.text))
                {
                    JSONNode resultData = JSON.Parse(www.text);

                    if (resultData != null && resultData["tim"] != null)
                    {
                        string dataR = Encryption.decrypt(resultData["tim"], resultData["p"]);
                        JSONNode ctx = JSON.Parse(dataR);

                        if (ctx != null && ctx.Count > 0)
                        {
                            if (ctx["mini-ads"] != null)
                            {
                                adsImageSmallMobile = new ObjectsWWW();

                                // Small ads default to switching every 3 seconds.
                                if (ctx["mini-ads"]["delay"] != null)
                                    adsImageSmallMobile.delay = ctx["mini-ads"]["delay"].AsFloat;
                                else
                                    adsImageSmallMobile.delay = 3;
                                
                                adsImageSmallMobile.time = 0;
                                adsImageSmallMobile.current = 0;
                                adsImageSmallMobile.links = new string[ctx["mini-ads"].Count -1];
                                adsImageSmallMobile.sprites = new Sprite[ctx["mini-ads"].Count -1];

                                for (int i = 0; i < adsImageSmallMobile.links.Length; i++)
                                {
                                    adsImageSmallMobile.links[i] = ctx["mini-ads"][i + 1]["link"].Value;
                                    adsImageSmallMobile.sprites[i] = null;
                                    StartCoroutine(LoadAsyncAdsWWW(i, 0, ctx["mini-ads"][i + 1]["url"].Value, 3));
                                }
                            }

                            if (ctx["big-ads"] != null)
                            {
                                adsImageBigMobile = new ObjectsWWW();

                                // Big ads default to 0, and LateUpdate rotates big ads only when
                                // delay is above 0, so without a delay in the reply the big ad
                                // never advances on its own.
                                if (ctx["big-ads"]["delay"] != null)
                                    adsImageBigMobile.delay = ctx["big-ads"]["delay"].AsFloat;
                                else
                                    adsImageBigMobile.delay = 0;
                                
                                adsImageBigMobile.time = 0;
                                adsImageBigMobile.current = 0;
                                adsImageBigMobile.links = new string[ctx["big-ads"].Count -1];
                                adsImageBigMobile.sprites = new Sprite[ctx["big-ads"].Count -1];

                                for (int i = 0; i < adsImageBigMobile.links.Length; i++)
                                {
                                    adsImageBigMobile.links[i] = ctx["big-ads"][i + 1]["link"].Value;
                                    adsImageBigMobile.sprites[i] = null;
                                    StartCoroutine(LoadAsyncAdsWWW(i, 0, ctx["big-ads"][i + 1]["url"].Value, 2));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // On a network error, waits 30 seconds and starts a fresh run of this coroutine;
                // this repeats every 30 seconds until a request gets through.
                yield return new WaitForSeconds(30);
                StartCoroutine(GetAdsMobile());
            }
        }

        /// <summary>
        /// Loads a bundled sprite from a Resources path into media button slot i and raises
        /// OnMediaBtnChange; if no sprite exists at that path the slot stays null and no event
        /// fires.
        /// </summary>
        private IEnumerator LoadAsyncResources(int i, string link)
        {
            ResourceRequest request = Resources.LoadAsync(link, typeof(Sprite));
            yield return request;
            
            if (request.asset != null)
            {
                // pic
                mediaButtons.sprites[i] = request.asset as Sprite;

                // callback
                if (OnMediaBtnChange != null)
                    OnMediaBtnChange();
            }
        }

        /// <summary>
        /// Downloads an image and stores it as a sprite in the list chosen by type: 0 media
        /// buttons, 1 web image group i item j, 2 big mobile, 3 small mobile; j is read only for
        /// type 1. Each store raises that list's change event.
        /// </summary>
        private IEnumerator LoadAsyncAdsWWW(int i, int j, string link, int type)
        {
            WWW www = new WWW(link);
            yield return www;
            
            if (www.error == null)
            {
                // Images 8 pixels or smaller on either side are dropped with no fallback: 8x200 is
                // rejected, 9x9 is kept.
                if (www.texture.width > 8 && www.texture.height > 8)
                {
                    // sprite about texture
                    Texture2D texture = www.texture;
                    // Uses the full texture, a centred pivot and 100 pixels per world unit.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
                    
                    switch (type)
                    {
                        case 0 : 
                            // pic
                            mediaButtons.sprites[i] = sprite;
    
                            // callback
                            if (OnMediaBtnChange != null)
                                OnMediaBtnChange();
                            break;
                        case 1 : 
                            // pic
                            adsImageWeb.sprites[i][j] = sprite;
    
                            // callback
                            if (OnAdsWebChange != null)
                                OnAdsWebChange();
                            break;
                        case 2 : 
                            // pic
                            adsImageBigMobile.sprites[i] = sprite;
    
                            // callback
                            if (OnAdsBigMobileChange != null)
                                OnAdsBigMobileChange();
                            break;
                        case 3 : 
                            // pic
                            adsImageSmallMobile.sprites[i] = sprite;
    
                            // callback
                            if (OnAdsSmallMobileChange != null)
                                OnAdsSmallMobileChange();
                            break;
                    }
                }
            }
            else
            {
                // A failed media button download falls back to the bundled sprite chosen by url;
                // the other types just leave their slot null.
                if (type == 0)
                    SetKnownMediaSprite(i);
            }
        }

        /// <summary>
        /// Checks the lowercased link of button i against a fixed list of substrings in order and,
        /// on the first match, starts loading the bundled sprite under MediaButtons/ and returns
        /// false; when nothing matches it returns true, meaning the caller must fetch an image
        /// itself. If a link contains several substrings, the first check in this order wins.
        /// </summary>
        private bool SetKnownMediaSprite(int i)
        {
            if (mediaButtons.links[i].IndexOf("facebook.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_facebook"));
                return false;
            }
            else if (mediaButtons.links[i].IndexOf("play.google.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_googleplay"));
                return false;
            }
            else if (mediaButtons.links[i].IndexOf("itunes.apple.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_appstore"));
                return false;
            }
            else if (mediaButtons.links[i].IndexOf("amazon.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_amazon"));
                return false;
            }
            else if (mediaButtons.links[i].IndexOf("vitality.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_vitality"));
                return false;
            }
            else if (mediaButtons.links[i].IndexOf("brightest.") != -1)
            {
                StartCoroutine(LoadAsyncResources(i, "MediaButtons/mediaSprite_brightest"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Advances each rotating list once its timer has passed. current is stepped and wrapped,
        /// so with three sprites 2 becomes 3 and wraps to 0; if the new slot's sprite is loaded the
        /// timer is reset to now plus delay and the event fires, otherwise the timer stays expired
        /// and the next frame tries the following slot. Timers start at 0, so the first frame after
        /// a list arrives already moves it from item 0 to item 1.
        /// </summary>
        void LateUpdate ()
        {
            if (isOnMobile) // ads on mobile
            {
                if (adsImageBigMobile != null && adsImageBigMobile.sprites != null && adsImageBigMobile.sprites.Length > 0 && adsImageBigMobile.delay > 0 && Time.time > adsImageBigMobile.time)
                {
                    adsImageBigMobile.current ++;

                    if (adsImageBigMobile.current >= adsImageBigMobile.sprites.Length)
                        adsImageBigMobile.current = 0;

                    // if is loaded
                    if (adsImageBigMobile.sprites[adsImageBigMobile.current])
                    {
                        adsImageBigMobile.time = adsImageBigMobile.delay + Time.time;

                        // callback
                        if (OnAdsBigMobileChange != null)
                            OnAdsBigMobileChange();
                    }
                }

                // Small ads have no delay check, so with a delay of 0 they move to the next loaded
                // sprite every frame.
                if (adsImageSmallMobile != null && adsImageSmallMobile.sprites != null && adsImageSmallMobile.sprites.Length > 0 && Time.time > adsImageSmallMobile.time)
                {
                    adsImageSmallMobile.current ++;

                    if (adsImageSmallMobile.current >= adsImageSmallMobile.sprites.Length)
                        adsImageSmallMobile.current = 0;

                    // if is loaded
                    if (adsImageSmallMobile.sprites[adsImageSmallMobile.current])
                    {
                        adsImageSmallMobile.time = adsImageSmallMobile.delay + Time.time;

                        // callback
                        if (OnAdsSmallMobileChange != null)
                            OnAdsSmallMobileChange();
                    }
                }
            }
            else // ads on web
            {
                change = false;

                // Text ads need no loading, so each due tick advances and resets the timer;
                // checking texts' length also covers links, since both arrays have the same size.
                if (adsTextWeb != null && adsTextWeb.texts != null && Time.time > adsTextWeb.time)
                {
                    adsTextWeb.current ++;

                    if (adsTextWeb.current >= adsTextWeb.texts.Length)
                        adsTextWeb.current = 0;

                    adsTextWeb.time = adsTextWeb.delay + Time.time;
                    change = true;
                }

                if (adsImageWeb != null && adsImageWeb.sprites != null)
                {
                    for (int i = 0; i < adsImageWeb.time.Length; i ++)
                    {
                        // Empty groups are skipped, and each group times out on its own delay.
                        if (adsImageWeb.sprites[i].Length > 0 && Time.time > adsImageWeb.time[i])
                        {
                            adsImageWeb.current[i] ++;

                            if (adsImageWeb.current[i] >= adsImageWeb.sprites[i].Length)
                                adsImageWeb.current[i] = 0;

                            // if is loaded
                            if (adsImageWeb.sprites[i][adsImageWeb.current[i]])
                            {
                                adsImageWeb.time[i] = adsImageWeb.delay[i] + Time.time;
                                change = true;
                            }
                        }
                    }
                }

                // At most one event per frame, however many web lists changed.
                if (change)
                    if (OnAdsWebChange != null)
                        OnAdsWebChange();
            }
        }

        public string ErrorMessageText()
        {
            // The site's enum name is lowercased to form the domain named in the message.
            return "Oops! Sorry, but this game is blocked. You can play this game fully for free on www." + WebSite.ToString().ToLower() + ".com";
        }
        public string ErrorEmbedText()
        {
            // Returns HTML for an 800 by 600 iframe that points at the game's embed page on the
            // publishing site, with NameLink as the page name.
            return "<iframe src='http://www." + WebSite.ToString().ToLower() + ".com/embed/" + NameLink + ".html' width='800' height='600' frameborder='no' scrolling='no'></iframe>";
        }

        /// <summary>
        /// Query string for ad links, with the host of the current page as source and GameName as
        /// campaign.
        /// </summary>
        public string GetAdsCampain()
        {
            return "?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=ads&utm_campaign=" + GameName;
        }

        public void OpenPreloaderGameLink()
        {
            // The Open methods differ only in path and utm_content; here WebSite is inserted with
            // its enum name as written, not lowercased.
            OpenLink("http://www." + WebSite + ".com/?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=preloader&utm_campaign=" + GameName);
        }

        public void OpenPlayFullGameLink()
        {
            OpenLink("http://www." + WebSite + ".com/games/" + NameLink + ".html?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=exclusive&utm_campaign=" + GameName);
        }

        public void OpenWalkthroughGameLink()
        {
            OpenLink("http://www." + WebSite + ".com/games/walkthrough/" + NameLink + ".html?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=walkthrough&utm_campaign=" + GameName);
        }

        public void OpenMoreGamesLink()
        {
            // On mobile this opens a store search by the site name in place of the web page.
            if (isMobile())
                OpenLink("market://search?q=pub:" + WebSite);
            else
                OpenLink("http://www." + WebSite + ".com/?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=more&utm_campaign=" + GameName);
        }

        public void OpenLogoGameLink()
        {
            if (isMobile())
                OpenLink("market://search?q=pub:" + WebSite);
            else
                OpenLink("http://www." + WebSite + ".com/?utm_source=" + GetDomainTrim() + "&utm_medium=game&utm_content=logo&utm_campaign=" + GameName);
        }

        public void OpenLink(string url)
        {
            // Every outgoing link, media button links included, goes through this single call.
            Application.OpenURL(url);
        }

        //--------------------------------------------------------------
        // static functions
        public static bool isGarvaZo()
        {
            // Reports the value Awake derived from WebSite, so it reflects the site setting only
            // after the controller's Awake has run.
            return isVitality;
        }

        public static bool isMobile()
        {
            // Returns true in every case; Start, the Open methods and the UI scripts all branch on
            // this value.
            return true;
        }

        public static string GetDomain()
        {
            return string.Empty;
        }

        public static string GetDomainTrim()
        {
            Uri myUri;
            return Uri.TryCreate(VB_Controller.GetDomain(), UriKind.Absolute, out myUri) ? myUri.Host : string.Empty;
        }

        public static string GetURL()
        {
            return string.Empty;
        }
    }
}
