using UnityEngine;

public class ResolutionConfigController : MonoBehaviour {

    [SerializeField]
    UICheckbox mWindowedCheckbox;

    [SerializeField]
    UIPopupList mResolutionList;
    

    void OnEnable()
    {
        // Load some of the data
        mWindowedCheckbox.isChecked = !Screen.fullScreen;

        // Clear and set up resolution drop-down
        mResolutionList.items.Clear();
        // Falls back to the first entry when the current size matches no listed resolution.
        int resolutionListIndex = 0;
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Entries read like "1280 x 720". Splitting on 'x' gives "1280 " and " 720", which
            // int.Parse accepts with their spaces.
            mResolutionList.items.Add(Screen.resolutions[i].width.ToString() + " x " + Screen.resolutions[i].height.ToString());

            // find the resolution that currently is being used and update the list so it's actually selected.
            if(Screen.resolutions[i].width == Screen.width && 
               Screen.resolutions[i].height == Screen.height)
            {
                resolutionListIndex = i;
            }
        }

        mResolutionList.selection = mResolutionList.items[resolutionListIndex];

        // Close clears this flag again.
        ControllerManager.GetInstance().mSceneInteractables.mbEditingResolution = true;
    }

    public void ApplyResolution()
    {
        // Splice the resolution string, then set it.
        string resolutionValue = mResolutionList.selection;
        string[] resolutionSplit = resolutionValue.Split('x');
        // Fullscreen is the inverse of the windowed checkbox.
        Screen.SetResolution(int.Parse(resolutionSplit[0]), int.Parse(resolutionSplit[1]), !
            mWindowedCheckbox.isChecked);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        ControllerManager.GetInstance().mSceneInteractables.mbEditingResolution = false;
    }
}
