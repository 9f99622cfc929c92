/*
 * Waits for the main expansion (OBB) file to be present before switching to the next scene. Start
 * either loads the scene at once or asks the downloader to fetch the file. A coroutine then polls
 * for the file, reads it through WWW and changes scene if the read succeeds.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Preloader : MonoBehaviour {
    const string kNextScene = "bootstrap";

    /// <summary>
    /// Set only in Start's immediate-load branch; OnGUI draws the background only while it is true.
    /// </summary>
    bool _isLoadingLevel = false;

    public Texture2D background;

    void Start() {
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
            return;

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

        if (mainPath != null) {
            _isLoadingLevel = true;
            Application.LoadLevel(kNextScene);
        } else {
            GooglePlayDownloader.FetchOBB();
        }

        // The coroutine also starts when the level is already loading.
        StartCoroutine(DownloadOBBSequence(expPath));
    }

    IEnumerator DownloadOBBSequence(string expPath) {
        string mainPath;
        while (true) {
            yield return new WaitForSeconds(.5f);

            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath != null)
                break;
        }

        String uri = "file://" + mainPath;
        var www = WWW.LoadFromCacheOrDownload(uri, 0);
        yield return www;

        if (www.error == null) {
            Application.LoadLevel(kNextScene);
        } else {
            try {
                // After a failed read the file is removed and polling does not resume.
                File.Delete(mainPath);
            } catch { }
        }
    }

    void OnGUI() {
        if (_isLoadingLevel)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
    }
}
