using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Reloads the active scene after pulling persistent objects back into it, or quits the
/// application.
/// </summary>
public class AppClose : MonoBehaviour
{
    public List<GameObject> dontDestroyObjects = new List<GameObject>(); // List of objects with DontDestroyOnLoad

    // Method to reload the current scene
    public void ReloadCurrentScene()
    {
        // Find all objects with DontDestroyOnLoad
        FindDontDestroyObjects();

        // Get the current scene
        Scene currentScene = SceneManager.GetActiveScene();

        // Move the DontDestroyOnLoad objects into the current scene
        foreach (var obj in dontDestroyObjects)
        {
            // Once moved, these objects are no longer persistent, so the scene load destroys them;
            // any copies placed in the scene are then created anew.
            SceneManager.MoveGameObjectToScene(obj, currentScene);
        }

        // Reload the current scene
        Debug.Log($"Reloading scene: {currentScene.name}");
        SceneManager.LoadScene(currentScene.buildIndex);
    }

    // Helper method to find objects with DontDestroyOnLoad
    private void FindDontDestroyObjects()
    {
        dontDestroyObjects.Clear();

        // Create a temporary object in the DontDestroyOnLoad scene to get access to that scene
        GameObject dummy = new GameObject();
        // The DontDestroyOnLoad scene cannot be looked up directly, so a temporary object is moved
        // there to read its Scene handle.
        DontDestroyOnLoad(dummy);
        Scene dummyScene = dummy.scene;
        // Destroy is deferred to the end of the frame, so the dummy still appears in the root list
        // below.
        Destroy(dummy);

        foreach (GameObject obj in dummyScene.GetRootGameObjects())
        {
            dontDestroyObjects.Add(obj);
        }
    }

    // Method to close the application
    public void CloseApp()
    {
        Debug.Log("Application is closing...");
        Application.Quit();
    }
}
