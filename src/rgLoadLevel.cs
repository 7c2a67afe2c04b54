/*
 * Persists across scene loads. Once AddLoadingLevel gives it a scene name, it waits three seconds
 * of frame time and then loads that scene asynchronously.
 */
using UnityEngine;

public class rgLoadLevel : MonoBehaviour
{
    bool shouldload = false;
    string scene = string.Empty;
    float timer = 0f;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void AddLoadingLevel(string name)
    {
        shouldload = true;
        scene = name;
    }

    void Update()
    {
        if (shouldload)
        {
            // A second request during the wait replaces the scene name but keeps the elapsed time.
            if (timer < 3f)
            {
                timer += Time.deltaTime;
                return;
            }
            Application.LoadLevelAsync(scene);
            shouldload = false;
            timer = 0f;
            scene = string.Empty;
        }
    }
}
