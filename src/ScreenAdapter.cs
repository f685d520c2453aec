/*
 * Returns the pixel rectangle to lay the UI out in. Screens taller than the AppConfig aspect
 * threshold get a trimmed, centred-height 9:16 area; all others use the full screen.
 */
using UnityEngine;

public class ScreenAdapter
{
    public static Rect GetSafeArea()
    {
        float width = 0f, height = 0f, x = 0f, y = 0f;
        if ((float)Screen.height / Screen.width > AppConfig.AndroidFullScreenPanelThreshold)
        {
            // Android 全屏
            // 高量屏可能有状态栏遮挡
            // 官方API返回的总是(0, 0, Screen.width, Screen.height)不好使，自行适配
            float height52 = ((float)Screen.height * 52 / 1000);
            // Trims 5.2% of the height at top and bottom, then derives a 9:16 width. For example,
            // a height of 2000 gives a 104 margin, a height of 1792 and a width of 1008, starting
            // at x 0.
            height = Screen.height - 2 * height52;
            y = height52;

            width = height * 9 / 16;
            x = 0;
        }
        else
        {
            x = 0;
            y = 0;
            width = Screen.width;
            height = Screen.height;
        }

        return new Rect(x, y, width, height);
    }
}
