/*
 * Covers three components. GameLogger writes only error, assert and exception entries to
 * FoodGame.log, and only while EnableStreamWriter is set and the logger exists. A kept GameManager
 * is destroyed when LoadingScene runs and the game returns to GameScene with a new LogoPage.
 * ResultEffect's private animation-event methods reach whichever delegates are set at the time
 * they fire.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LifecycleTests
{
    [Fact]
    public void GameLoggerWritesErrorsOnlyWhenEnabled()
    {
        using (new Harness())
        {
            string log = Path.Combine(Application.persistentDataPath, "FoodGame.log");
            GameObject go = new GameObject("GameLogger");
            go.AddComponent<GameLogger>();
            // Runs a frame so the new component has started before anything is logged.
            PlayerLoop.RunFrame();
            // Logged before EnableStreamWriter is set, so it must not appear in the file.
            Debug.LogError("before enabling");
            GameLogger.EnableStreamWriter = true;
            try
            {
                Debug.Log("plain");
                Debug.LogWarning("warning");
                Debug.LogError("broken plate");
                Debug.LogAssertion("assert");
                Debug.LogException(new InvalidOperationException("burnt"));
                // After the logger is destroyed, nothing more is written.
                UnityEngine.Object.DestroyImmediate(go);
                Debug.LogError("after destroy");
            }
            finally
            {
                // EnableStreamWriter is static, so it is reset for the tests that follow.
                GameLogger.EnableStreamWriter = false;
            }
            string text = File.ReadAllText(log);
            Assert.Contains("Error:broken plate", text);
            Assert.Contains("Assert:assert", text);
            Assert.Contains("Exception:System.InvalidOperationException: burnt", text);
            // Plain logs and warnings are skipped even while writing is on.
            foreach (string absent in new[] { "before enabling", "plain", "warning", "after destroy" }) Assert.DoesNotContain(absent, text);
        }
    }

    [Fact]
    public void RestartGameDestroysGameManagerAndLoadsGameScene()
    {
        using (Harness h = new Harness())
        {
            GameObject manager = new GameObject("GameManager");
            // DontDestroyOnLoad keeps the object across scene loads, so only the restart code can
            // remove it.
            UnityEngine.Object.DontDestroyOnLoad(manager);
            h.Load("LoadingScene");
            // Unity's overloaded == reports a destroyed object as null; the object is still alive
            // right after LoadingScene loads.
            Assert.True(manager != null);
            Assert.True(h.RunUntil(() => LogoPage.Instance != null, 5));
            Assert.True(manager == null);
            // The RestartGame object is gone too once GameScene is back.
            Assert.True(GameObject.Find("RestartGame") == null);
        }
    }

    [Fact]
    public void ResultEffectEventsReachTheirSubscribers()
    {
        using (new Harness())
        {
            ResultEffect effect = new GameObject("Result").AddComponent<ResultEffect>();
            effect.ChefIndex = 3;
            effect.FoodIndex = 5;
            // Calls the private event methods by name, the way an animation event does.
            Action<string> animationEvent = name => typeof(ResultEffect).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(effect, null);
            // First run with no delegates set, which must not throw.
            foreach (string name in new[] { "UpdateLevelGold", "UpdateFinalGold", "AnimationEnd" }) animationEvent(name);
            string calls = string.Empty;
            effect.onUpdateLevelGold = (chef, food) => calls += "level " + chef + food + ";";
            effect.onUpdateFinalGold = (chef, food) => calls += "final " + chef + food + ";";
            effect.onAnimationEnd = () => calls += "end";
            foreach (string name in new[] { "UpdateLevelGold", "UpdateFinalGold", "AnimationEnd" }) animationEvent(name);
            // Each delegate gets ChefIndex and then FoodIndex, so 3 and 5 print as 35.
            Assert.Equal("level 35;final 35;end", calls);
        }
    }
}
