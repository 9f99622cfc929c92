/*
 * Drives a plain loading screen. Each frame it copies the shared loading text into its label, but
 * only when TransientDataManager marks that text dirty. It also mirrors the current progress
 * string. On destroy it clears texture materials and references and asks Unity to unload unused
 * assets.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public UITexture LoadingIcon;
    public UITexture LoadingBackground;
    public UITexture LoadingLogo;
    public UILabel LoadingLabel;
    public UILabel LoadingProgressionLabel;

    private void Awake()
    {
      if (LoadingLabel != null)
      {
         LoadingLabel.text = string.Empty;
      }
    }

   private void Update()
   {
      // The dirty flag is cleared after copying, so the label is rewritten only when the text
      // changes. With no LoadingLabel the flag is left set.
      if (LoadingLabel != null && UnityService<TransientDataManager>.Instance.LoadingTextDirty)
      {
         LoadingLabel.text = UnityService<TransientDataManager>.Instance.LoadingText;
         UnityService<TransientDataManager>.Instance.LoadingTextDirty = false;
      }
      
      if (LoadingProgressionLabel != null)
      {
         LoadingProgressionLabel.text = UnityService<ContextProgression>.Instance.CurrentProgressStr;
      }
   }

   void OnDestroy()
    {
       LoadingIcon.material = null;
       LoadingIcon = null;
       LoadingBackground.material = null;
       LoadingBackground = null;
       LoadingLogo.material = null;
       LoadingLogo = null;

       LoadingLabel = null;
       LoadingProgressionLabel = null;
       Resources.UnloadUnusedAssets();
    }
}
