/*
 * Maps world positions to cells of a hexagonal grid centred on the world origin, and turns taps on
 * a full-screen collider into cell selections. TitleMap.Initialize fills the static tables A
 * (column index to x) and B (row index to y). CenterPoint, PolyXY.Pos, VectorFromXY and the
 * neighbour searches all read those tables and the col/row limits, so Initialize must run first.
 * CenterPoint yields only indices of matching parity, and the neighbour steps keep that parity.
 * TitleMapClick converts a tap to world space, snaps it with CenterPoint, looks up the HexArea by
 * the cell key and hands it to one registered callback.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyMotion2D;

public class TitleMap
{
    /// <summary>
    /// Set only by Initialize: with edge 75, d is 37.5 and h is about 64.95.
    /// </summary>
    static float d; // 六角形內半徑
    static float h; // 六角形高度
    /// <summary>
    /// col and row are the largest column and row indices on each side of the centre, so A holds
    /// keys from -col to col and B from -row to row.
    /// </summary>
    public static int col;  // beside center
    public static int row;  // vertical center

	/// <summary>
	/// Initialize uses half of each extent, because indices run both ways from the centre.
	/// </summary>
	public static float TitleWidth = 1536f;
	public static float TitleHeight = 2048f;
    
    static float edge = 75;

    // 六角形內半徑 = edge/2
    // sqrt(3)*d = 六角形高度

    // 數值均需+-補助数
    public static Dictionary<string, float> A = new Dictionary<string, float>();    // 橫向  (等差數列，間隙 3d )
    /// <summary>
    /// Keys are index strings such as "-3". Columns step by 3d (112.5) and rows by h, so a cell's
    /// world position is (A[x], B[y]).
    /// </summary>
    public static Dictionary<string, float> B = new Dictionary<string, float>();    // 縱向 間隙 h 

    /// <summary>
    /// Integer cell index. Key builds the lookup string, so (-1, 3) gives "-1-3".
    /// </summary>
    [System.Serializable]
    public class PolyXY
    {
        public int x;
        public int y;
        public int step;
        public string Key()
        {
            return x.ToString() + "-" + y.ToString();
        }
        /// <summary>
        /// Throws KeyNotFoundException when an index lies outside the range that Initialize filled.
        /// </summary>
        public Vector3 Pos()
        {
            Vector3 _00 = Vector3.zero;
            _00.x = A[x.ToString()];
            _00.y = B[y.ToString()];
            return _00;
        }
    }


    // 数量由螢幕範圍決定
    public static void Initialize()
    {
		// With edge 75: d = 37.5, h ≈ 64.95, col = floor(768 / 112.5) = 6, and row = floor(1024 /
		// 64.95) = 15.
		d = edge / 2.0f;
        h = Mathf.Sqrt(3) * d;

		col = Mathf.FloorToInt(TitleWidth / 2 / (3 * d));
		row = Mathf.FloorToInt(TitleHeight / 2 / h);

		
		// Drops a column if a hexagon at the last column would cross the half-width. Here 6 ×
		// 112.5 + 75 = 750 ≤ 768, so col stays 6.
		if (col * 3 * d + edge > TitleWidth / 2)
		{
            --col;
		}
		
		// Lowers row whenever half the height falls strictly between two row lines, which holds
		// unless it is an exact multiple of h. Here 974.3 < 1024 < 1039.2, so row becomes 14.
		if (row * h < TitleHeight / 2
            && (row + 1) * h > TitleHeight / 2)
		{
            --row;
		}

        // Cleared before refilling, because Add throws on duplicate keys if Initialize runs twice.
        A.Clear();
        B.Clear();
        A.Add("0", 0);
        B.Add("0", 0);
        for (int i = 1; i <= col; ++i)
        {
            A.Add(i.ToString(), d * 3 * i);
        }
        for (int i = 1; i <= row; ++i)
        {
            B.Add(i.ToString(), h * i);
        }

        // Negative indices mirror the positive ones, which gives A keys -6..6 and B keys -14..14
        // for the default size.
        for (int i = -1; i >= -col; --i)
        {
            A.Add(i.ToString(), d * 3 * i);
        }
        for (int i = -1; i >= -row; --i)
        {
            B.Add(i.ToString(), h * i);
        }
    }

    public static void Release()
    {
        A.Clear();
        B.Clear();
    }

    /// <summary>
    /// Snaps a world point to the nearer of two candidate centres, one with both indices even and
    /// one with both odd. It writes that candidate's indices to xy and returns its position; result
    /// is true when either candidate's keys exist in A and B. For (130, 70): xc 1, xcf 2, yc 2, yf
    /// 1. The even candidate is (2, 2) at (225, 129.9) and the odd one is (1, 1) at (112.5, 64.95).
    /// The odd one is closer, so xy becomes (1, 1).
    /// </summary>
    public static Vector2 CenterPoint(Vector2 input, ref PolyXY xy, ref bool result)
    {
        // 用touch点找相近的橫、縱、中心点
        // 第一、三象限
        // 第二、四象限
        int xc = Mathf.FloorToInt(input.x / (3 * d));    // 对x值在d单位上做横格线表示，如 1/横间隙， [( input.x / d ) / 3 ] / location_num， 气泡中心点的坐标系统
        // Floor and ceiling of the column coordinate bracket the point. One is even and one odd
        // unless the point lies exactly on a column line.
        int xcf = Mathf.CeilToInt(input.x / (3 * d));     // 向上取正数 ， 一种为偶数，一种为奇数，偶数处x有气泡中心点，奇数处x在+- 1.5d 处有气泡中心点

        int yc = Mathf.CeilToInt(input.y / h);	         // 对y值在h单位上做横格线表示, （input.y / h）/ location_num, 气泡中心点坐标系统
        // yc and yf bracket the row coordinate the same way. The parity checks below use Mathf.Abs
        // because % gives negative remainders for negative indices.
        int yf = Mathf.FloorToInt(input.y / h);           // 向下取正数 ， 一种为奇数，一种为偶数，偶数处y有气泡中心点，奇数处y在 +-0.5h 处有气泡中心点 

        // The f_ values hold the even/even candidate and the s_ values the odd/odd one. Each block
        // takes the first matching pair in the order (xc,yc), (xc,yf), (xcf,yc), (xcf,yf).
        int f_it_x = 0;
        int f_it_y = 0;

        int s_it_x = 0;
        int s_it_y = 0;
        // Indices and positions stay at zero for a candidate whose parity pair or keys are not
        // found.
        result = false;

        Vector2 f_correct = new Vector2();
        Vector2 s_correct = new Vector2();
        // 偶數: 偶數	
		if (Mathf.Abs(xc % 2) == 0 && Mathf.Abs(yc % 2) == 0)		
        {
            //第一、三象限
            f_it_x = xc;
            f_it_y = yc;
            if (A.ContainsKey(xc.ToString()) && B.ContainsKey(yc.ToString()))
            {
                result = true;
                f_correct.x = A[xc.ToString()];
                f_correct.y = B[yc.ToString()];
            }
        }
		else if (Mathf.Abs(xc % 2) == 0 && Mathf.Abs(yf % 2) == 0)
        {
            //第二、四象限
            f_it_x = xc;
            f_it_y = yf;
            if (A.ContainsKey(xc.ToString()) && B.ContainsKey(yf.ToString()))
            {
                result = true;
                f_correct.x = A[xc.ToString()];
                f_correct.y = B[yf.ToString()];
            }
        }
        else if (Mathf.Abs(xcf % 2) == 0 && Mathf.Abs(yc % 2) == 0)
        {
            //第二、四象限
            f_it_x = xcf;
            f_it_y = yc;
            if (A.ContainsKey(xcf.ToString()) && B.ContainsKey(yc.ToString()))
            {
                result = true;
                f_correct.x = A[xcf.ToString()];
                f_correct.y = B[yc.ToString()];
            }
        }
        else if (Mathf.Abs(xcf % 2) == 0 && Mathf.Abs(yf % 2) == 0)
        {
            //第一、三象限
            f_it_x = xcf;
            f_it_y = yf;
            if (A.ContainsKey(xcf.ToString()) && B.ContainsKey(yf.ToString()))
            {
                result = true;
                f_correct.x = A[xcf.ToString()];
                f_correct.y = B[yf.ToString()];
            }
        }

        // 奇數: 奇數
		if (Mathf.Abs(xc % 2) == 1 && Mathf.Abs(yc % 2) == 1)		
        {
            //第一、三象限
            s_it_x = xc;
            s_it_y = yc;
            if (A.ContainsKey(xc.ToString()) && B.ContainsKey(yc.ToString()))
            {
                result = true;
                s_correct.x = A[xc.ToString()];
                s_correct.y = B[yc.ToString()];
            }
        }
		else if (Mathf.Abs(xc % 2) == 1 && Mathf.Abs(yf % 2) == 1)
        {
            //第二、四象限
            s_it_x = xc;
            s_it_y = yf;
            if(A.ContainsKey(xc.ToString()) && B.ContainsKey(yf.ToString()))
            {
                result = true;
                s_correct.x = A[xc.ToString()];
                s_correct.y = B[yf.ToString()];
            }
        }
        else if (Mathf.Abs(xcf % 2) == 1 && Mathf.Abs(yc % 2) == 1)
        {
            //第二、四象限
            s_it_x = xcf;
            s_it_y = yc;
            if (A.ContainsKey(xcf.ToString()) && B.ContainsKey(yc.ToString()))
            {
                result = true;
                s_correct.x = A[xcf.ToString()];
                s_correct.y = B[yc.ToString()];
            }
        }
        else if (Mathf.Abs(xcf % 2) == 1 && Mathf.Abs(yf % 2) == 1)
        {
            //第一、三象限
            s_it_x = xcf;
            s_it_y = yf;
            if (A.ContainsKey(xcf.ToString()) && B.ContainsKey(yf.ToString()))
            {
                result = true;
                s_correct.x = A[xcf.ToString()];
                s_correct.y = B[yf.ToString()];
            }
        }

        
        Vector2 f_tmp = f_correct - input;
        Vector2 s_tmp = s_correct - input;
        // On a tie, the even/even candidate wins.
        if (f_tmp.magnitude > s_tmp.magnitude)
        {
            xy.x = s_it_x;
            xy.y = s_it_y;
            return s_correct;
        }
        else
        {
            xy.x = f_it_x;
            xy.y = f_it_y;
            return f_correct;
        }
    }

    /// <summary>
    /// Adds to cps every cell within range steps of (_col, _row), skipping cells outside ±col and
    /// ±row; range 0 leaves cps untouched. The centre is added only when range is 2 or more, as a
    /// neighbour's neighbour. On an empty dictionary, range 1 around (0, 0) gives 6 cells and range
    /// 2 gives 19.
    /// </summary>
    public static void AroundPoint(int range, int _col, int _row, ref Dictionary<string, PolyXY> cps)
    {
        if (range == 0)
            return;

        AroundCenterPoint(_col, _row, ref cps);
        --range;

        while (range > 0)
        {
            // Iterates over a copy because cps gains entries inside the loop, and changing a
            // Dictionary while enumerating it throws InvalidOperationException. Each pass
            // re-expands every cell gathered so far, not only the newest ring.
            Dictionary<string, PolyXY> tmp = new Dictionary<string, PolyXY>(cps);
            foreach (KeyValuePair<string, PolyXY> kvp in tmp)
            {
                PolyXY np = kvp.Value;
                AroundCenterPoint(np.x, np.y, ref cps);
            }
            --range;
        }
    }

    /// <summary>
    /// Adds up to six neighbours, (x, y±2) and (x±1, y±1), to cps. It keeps indices within ±col and
    /// ±row, skips keys already present and never adds the centre itself.
    /// </summary>
    public static void AroundCenterPoint(int _col, int _row, ref Dictionary<string, PolyXY> cps)
    {
        // This local hides the static col, so the column bounds below name TitleMap.col
        // explicitly. The unqualified row in each condition is the static bound, because the local
        // row is declared only inside the block.
        int col = _col;
        // 上
        if (Mathf.Abs(_row + 2) <= row)
        {
            int row = _row + 2;

            PolyXY xy = new PolyXY();
            xy.x = col;
            xy.y = row;

            // Built the same way as PolyXY.Key, so lookups by either form match.
            string key = col.ToString() + "-" + row.ToString();
            if (!cps.ContainsKey(key))
            {
                cps.Add(key, xy);
            }
        }
        // 下
        if (Mathf.Abs(_row - 2) <= row)
        {
            int row = _row - 2;

            PolyXY xy = new PolyXY();
            xy.x = col;
            xy.y = row;

            string key = col.ToString() + "-" + row.ToString();
            if (!cps.ContainsKey(key))
            {
                cps.Add(key, xy);
            }
        }

        col = _col + 1;
        if (Mathf.Abs(col) <= TitleMap.col)
        {
            // 上
            if (Mathf.Abs(_row + 1) <= row)
            {
                int row = _row + 1;

                PolyXY xy = new PolyXY();
                xy.x = col;
                xy.y = row;

                string key = col.ToString() + "-" + row.ToString();
                if (!cps.ContainsKey(key))
                {
                    cps.Add(key, xy);
                }
            }
            // 下
            if (Mathf.Abs(_row - 1) <= row)
            {
                int row = _row - 1;

                PolyXY xy = new PolyXY();
                xy.x = col;
                xy.y = row;

                string key = col.ToString() + "-" + row.ToString();
                if (!cps.ContainsKey(key))
                {
                    cps.Add(key, xy);
                }
            }
        }

        col = _col - 1;
        if (Mathf.Abs(col) <= TitleMap.col)
        {
            // 上
            if (Mathf.Abs(_row + 1) <= row)
            {
                int row = _row + 1;

                PolyXY xy = new PolyXY();
                xy.x = col;
                xy.y = row;

                string key = col.ToString() + "-" + row.ToString();
                if (!cps.ContainsKey(key))
                {
                    cps.Add(key, xy);
                }
            }
            // 下
            if (Mathf.Abs(_row - 1) <= row)
            {
                int row = _row - 1;

                PolyXY xy = new PolyXY();
                xy.x = col;
                xy.y = row;

                string key = col.ToString() + "-" + row.ToString();
                if (!cps.ContainsKey(key))
                {
                    cps.Add(key, xy);
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as PolyXY.Pos, with the same KeyNotFoundException for indices outside the
    /// tables.
    /// </summary>
    public static Vector3 VectorFromXY(int x, int y)
    {
        Vector3 input = Vector3.zero;
        input.x = TitleMap.A[x.ToString()];
        input.y = TitleMap.B[y.ToString()];

        return input;
    }
}

/// <summary>
/// The most recently enabled instance becomes the static sm_titleMap that GetIt returns.
/// </summary>
public class TitleMapClick : MonoBehaviour
{
    public delegate void ClickAreaCB(HexArea area);
    /// <summary>
    /// Holds a single callback: RegisterClickCB replaces it rather than adding to it.
    /// </summary>
    protected ClickAreaCB clickCb;
    
	//colider component
    public UIButton TouchScreen;
    /// <summary>
    /// Fetched in OnEnable; ClickScreen dereferences it without a null check.
    /// </summary>
    private UIInputKey InputKeyLock;
    
    public Vector2 SelectPos = Vector2.zero;
    public TitleMap.PolyXY IndexXY = new TitleMap.PolyXY();
	public static HexArea SelectArea = null;
	public static bool AreaSelected = false;

    public static DeployObject DeployGeneral;
    public static TitleMapClick sm_titleMap;
    /// <summary>
    /// The only cell accepted while UIInputKey filter mode is on.
    /// </summary>
    public static TitleMap.PolyXY LimitClickXY = new TitleMap.PolyXY();
    void OnEnable()
    {
        sm_titleMap = this;
        // Routes taps on the full-screen button to ClickScreen.
        TouchScreen.SetInputDelegate(ClickScreen);
        if (InputKeyLock == null)
        {
            InputKeyLock = GetComponent<UIInputKey>();
        }
    }

    public static TitleMapClick GetIt()
    {
        return sm_titleMap;
    }

    /// <summary>
    /// Resizes the tap collider to w by h with zero depth. The cast requires a BoxCollider.
    /// </summary>
    public void SetScreenBound(float w, float h)
    {
        BoxCollider boxCollider = (BoxCollider)TouchScreen.gameObject.collider;
        boxCollider.size = new Vector3(w,h,0f);
    }

    /// <summary>
    /// Handles taps only. A tap is dropped while the tapped object's key, the global input lock or
    /// this object's own key blocks input.
    /// </summary>
    public void ClickScreen(ref POINTER_INFO ptr)
    {
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;
		
		UIInputKey inputKey = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(inputKey != null && !inputKey.EnableInput())
		   return;
		
        if (UIInputManager.GetIt().GetLock())
		    return;

		if(!InputKeyLock.EnableInput())
			return;

        // The screen position goes straight into world space, so the world origin is cell (0, 0).
        Vector3 cursorPos = ptr.camera.ScreenToWorldPoint(ptr.devicePos);
        Vector2 cursor = Vector2.zero;
        cursor.x = cursorPos.x;
        cursor.y = cursorPos.y;

        bool result = false;
        SelectPos = TitleMap.CenterPoint(cursor, ref IndexXY, ref result);

        // In filter mode, any cell other than LimitClickXY is ignored with a warning.
        if (UIInputKey.GetFilterMode() && IndexXY.Key() != LimitClickXY.Key())
        {
			Debug.LogWarning("UIInputKey Lock key = " + LimitClickXY.Key());
            return;
        }

        // A tap that falls outside the tables releases the ClickMap input lock instead of
        // selecting a cell.
        if(!result)
        {
            UIInputManager.GetIt().UnLock("ClickMap");
            return;
        }
			
		// Throws KeyNotFoundException if no HexArea is stored under the cell key.
		HexArea selArea = HexAreaManager.AreaDataList[IndexXY.Key()];
		CallClickCB(selArea);
    }

    public void RegisterClickCB(ClickAreaCB del)
    {
        clickCb = del;
    }

    public void CallClickCB(HexArea area)
    {
        if (clickCb != null)
        {
            clickCb(area);
        }
    }
}

/// <summary>
/// Becomes the singleton without hooking the touch button. Select feeds an area straight to the
/// callback and throws NullReferenceException if none is registered.
/// </summary>
public class MockTitleMapClick : TitleMapClick
{
    void OnEnable()
    {
        TitleMapClick.sm_titleMap = this;
    }

    public void Select(HexArea area)
    {
        clickCb(area);
    }
}
