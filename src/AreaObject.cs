/*
 * Places one map strongpoint on screen and keeps its owner icon matched to its HexBasePoint data.
 * Initialize positions the object from the TitleMap lookup tables, builds the building visual with
 * SetIcon and draws the owner icon with SetNation. After that, Update checks the data's isRefresh
 * flag every frame. When the flag is set it calls Refresh, which re-applies only the nation icon,
 * and then clears the flag. Other code can therefore request a redraw by setting isRefresh on the
 * shared data object.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
public class AreaObject : MonoBehaviour {

	/// <summary>
	/// Shared model for this strongpoint; hex position, area type, owning nation and the refresh
	/// flag are all read from here.
	/// </summary>
	public HexBasePoint data;
    public exSprite sprite;
    
    /// <summary>
    /// Child sprite spawned from the Hexs pool; SetIcon assigns it only on the harbor branch.
    /// </summary>
    private exSprite AreaSprite;
    private bool isInitialized = false;
    EasyMotion2D.SpriteAnimation anim = null;
    EasyMotion2D.SpriteRenderer animRenderer = null;
	// Use this for initialization
	void Awake () {
        sprite = this.GetComponent<exSprite>();
	}
	
	void Start () {
		
	}

    void Update()
    {
        // The flag is cleared only after the redraw, so each time it is set the icon is redrawn
        // once, on the next frame.
        if (data.isRefresh)
        {
            Refresh();
            data.isRefresh = false;
        }
    }


    public void Initialize()
    {
        // Starts from the world position but assigns it as localPosition, so z comes from the
        // current world position while x and y come from the tables. Keys are the coordinates as
        // strings: an x of 3 is looked up as "3" in TitleMap.A.
        Vector3 pos = this.transform.position;
        if (!TitleMap.A.ContainsKey(this.data.HexPos.x.ToString()))
        {
            Debug.Log(this.data.HexPos.x.ToString() + "not contain in map");
        }

        if (!TitleMap.B.ContainsKey(this.data.HexPos.y.ToString()))
        {
            Debug.Log(this.data.HexPos.x.ToString() + " "+this.data.HexPos.y.ToString() + "not contain in map");
        }
        pos.x = TitleMap.A[this.data.HexPos.x.ToString()];
        pos.y = TitleMap.B[this.data.HexPos.y.ToString()];
        this.transform.localPosition = pos;

        SetIcon(data.AreaType);
        
        SetNation(this.data.CurrentNation);
        isInitialized = true;
    }

    public void Refresh()
    {
        SetNation(this.data.CurrentNation);
    }

    public void SetIcon(StrongPointType type)
    {
        // Reuses animation and renderer components already on the object and adds them only when
        // absent, so calling SetIcon again does not add duplicates.
        anim = this.GetComponent<EasyMotion2D.SpriteAnimation>();
        if (anim == null)
        {
            anim = this.gameObject.AddComponent<EasyMotion2D.SpriteAnimation>();
        }

        animRenderer = this.GetComponent<EasyMotion2D.SpriteRenderer>();
        if (animRenderer == null)
        {
            animRenderer = this.gameObject.AddComponent<EasyMotion2D.SpriteRenderer>();
        }

        anim.Clear();
        // Harbors get a pooled static sprite child; fortress, airport and stronghold each register
        // their clip under the fixed name Building, which the Play call below starts.
        Transform AreaSprite_Model = PoolManager.Pools["Hexs"].prefabs["AreaSprite"];
   

        if (this.data.AreaType == StrongPointType.EM_HARBOR)
        {
            Transform AreaSprite_Object = PoolManager.Pools["Hexs"].Spawn(AreaSprite_Model);
            AreaSprite_Object.parent = this.transform;
            // A z of 800 places the harbor child relative to this object; the animated branch uses
            // renderer depth 500 instead.
            AreaSprite_Object.localPosition = new Vector3(0, 0, 800);
            AreaSprite = AreaSprite_Object.GetComponent<exSprite>();
            int index = AreaSprite.atlas.GetIndexByName("img_harbor");
            AreaSprite.SetSprite(AreaSprite.atlas, index);
            
        }
        else
        {
            if (this.data.AreaType == StrongPointType.EM_FORTRESS)
            {
                var clip = HexArea.GetHQAnim();
                anim.AddClip(clip, "Building");
                anim.clip = clip;
            }
            else if (this.data.AreaType == StrongPointType.EM_AIRPORT)
            {
                var clip = HexArea.GetAirPortAnim();
                anim.AddClip(clip, "Building");
                anim.clip = clip;
            }
            else if (this.data.AreaType == StrongPointType.EM_STRONGHOLD)
            {
                var clip = HexArea.GetVillage();
                anim.AddClip(clip, "Building");
                anim.clip = clip;
            }
            anim.Play("Building");
            animRenderer.depth = 500;
        }
    }

    public void SetNation(NationID id)
    {
        // Fetched again when the field is null, so calls that reach here without the Awake lookup
        // still find the component.
        if (this.sprite == null)
            this.sprite = this.GetComponent<exSprite>();

        if (id == NationID.EM_GER)
        {
            this.sprite.active = true;
            this.sprite.enabled = true;
            int index = this.sprite.atlas.GetIndexByName("img_ger_sp_icon");
            this.sprite.SetSprite(this.sprite.atlas, index);
        }
        else if (id == NationID.EM_ALI)
        {
            this.sprite.active = true;
            this.sprite.enabled = true;
            int index = this.sprite.atlas.GetIndexByName("img_ali_sp_icon");
            this.sprite.SetSprite(this.sprite.atlas, index);
        }
        else if (id == NationID.EM_SUV)
        {

            this.sprite.active = true;
            this.sprite.enabled = true;
            int index = this.sprite.atlas.GetIndexByName("img_suv_sp_icon");
            this.sprite.SetSprite(this.sprite.atlas, index);
        }
        else if (id == NationID.EM_NONE)
        {
            // No owner only disables the sprite component; active is left as it was and the
            // previous atlas frame is kept.
            this.sprite.enabled = false;
        }
    }   
}
