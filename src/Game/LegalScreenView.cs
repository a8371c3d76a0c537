/*
 * Shows a screen with two children, a logo and a legal page, which ResolveAssets finds and hides;
 * ShowRBILogo and ShowLegalScreen show one at a time, and Hide hides both before OnLeft.
 */
using GameFramework;
using System;
using UnityEngine;
using Game;

namespace Game
{
    public class LegalScreenVariables : MonoBehaviour
    {

    }

    public class LegalScreenView : UIScreenView
    {

        GameObject _RBILogo;
        GameObject _LegalScreen;

        public LegalScreenView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            OnEntered();
        }


        public override void Hide()
        {
            base.Hide();
            _RBILogo.SetActive(false);
            _LegalScreen.SetActive(false);
            OnLeft();
        }

        public void ShowRBILogo()
        {
            _RBILogo.SetActive(true);
            _LegalScreen.SetActive(false);
        }

        public void ShowLegalScreen()
        {

            _RBILogo.SetActive(false);
            _LegalScreen.SetActive(true);
        }

        protected override void ResolveAssets()
        {
            // FindChild searches only the root's direct children, and a missing child makes
            // .gameObject throw, so the prefab must contain both names.
            _RBILogo = uiObject.transform.FindChild("Logo").gameObject;
            _LegalScreen = uiObject.transform.FindChild("LegalScreen").gameObject;

            _RBILogo.SetActive(false);
            _LegalScreen.SetActive(false);
        }
    }
}
