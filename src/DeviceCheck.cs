/*
 * Decides at startup whether to continue into the game or stop with a notice. If the device is
 * accepted, Start loads the Bootstrap scene. Otherwise it fills the popup's header, body and
 * button labels with an unsupported-device message in Spanish, French or English and shows
 * popupPanel. The popup's buttons are expected to call the public Quit and Refund handlers, and
 * Refund opens the refund page before quitting.
 */
using UnityEngine;


public class DeviceCheck : MonoBehaviour {

/// <summary>
/// Start activates this panel only in the unsupported branch, and it writes the three labels below
/// first, so all four references must be assigned in the scene.
/// </summary>
public GameObject popupPanel;
public UILabel header;
public UILabel message;
public UILabel buttonLabel;

static readonly string contactWebpage = "http://www.support.example/unsupported-device-ios/";

static readonly string errorHeader  = "UNSUPPORTED DEVICE";
static readonly string errorBody    =
"R.B.I. 15 requires 1 GB RAM to run properly.\n\nNot compatible with any iPod Touch or the original iPad Mini, iPad, iPad 2.\n\nR.B.I. Baseball 15 is ONLY compatible with the following devices: iPad 3, 4, Air, Air 2 and Mini 2, 3; iPhone 5, 5c, 5s, 6 and 6 Plus.\n\nTo request a refund, tap the button below. ";
static readonly string errorBtn     = "REQUEST REFUND";

static readonly string errorHeaderSpanish = "NO COMPATIBLE";
static readonly string errorBodySpanish   =
"Requiere 1 GB de RAM.  No compatible con ningún modelo de iPod Touch ni con los modelos originales de iPad Mini, iPad, iPad 2.\n\nR.B.I. Baseball 15 es compatible SOLO con los siguientes dispositivos: iPad 3, 4, Air, Air 2 y Mini 2, 3; iPhone 5, 5c, 5s, 6 y 6 Plus.\n\nPara solicitar el reembolso, toca el botón de abajo.";
static readonly string errorBtnSpanish     = "SOLICITAR REEMBOLSO"; 

static readonly string errorHeaderFrench = "APPAREIL NON PRIS EN CHARGE";
static readonly string errorBodyFrench   =
"Nécessite 1 Go de RAM.  Compatible avec aucun iPod Touch, ni avec l'iPad Mini original, l'iPad et l'iPad 2.\n\nR.B.I. Baseball 15 est UNIQUEMENT compatible avec les appareils suivants : iPad 3, 4, Air, Air 2 et Mini 2, 3; iPhone 5, 5c, 5s, 6 et 6 Plus.\n\nPour envoyer une demande de remboursement, touchez le bouton ci-dessous.";
static readonly string errorBtnFrench     = "DEMANDER UN REMBOURSEMENT"; 

void Start() {

    if (IsSupportedDevice()) {

        LoadBootstrapScene();
    }
    else {

        // This compares the SystemLanguage enum name, so only the members "Spanish" and "French"
        // match. Every other language, English included, falls to the last branch.
        string systemLanguage = Application.systemLanguage.ToString();

        if (systemLanguage == "Spanish") {
            header.text  = errorHeaderSpanish;
            message.text = errorBodySpanish;
            buttonLabel.text = errorBtnSpanish;
        }
        else
        if (systemLanguage == "French") {
            header.text  = errorHeaderFrench;
            message.text = errorBodyFrench;
            buttonLabel.text     = errorBtnFrench;
        }
        else {           
            header.text  = errorHeader;
            message.text = errorBody;
            buttonLabel.text     = errorBtn;
        }

        popupPanel.SetActive(true);

    } //else

} //Start()

/// <summary>
/// Start treats true as supported and loads Bootstrap, while false leads to the localized popup.
/// </summary>
bool IsSupportedDevice() {

    return true;

} //IsSupportedDevice();

void LoadBootstrapScene() {

    // The scene is loaded by name, so a scene called "Bootstrap" must be in the build's scene
    // list.
    Application.LoadLevel("Bootstrap");

} //LoadBootstrapScene()

// UI EVENT delegates


// quits the application
public void Quit() {
    Application.Quit();
} //Quit()

// opens the "request refund" web page
public void Refund() {
    // The page is opened first because Quit ends the application, so reversing the two calls could
    // exit before the URL is handed off.
    Application.OpenURL(contactWebpage);
    Quit();
} //Refund()

} //class DeviceCheck MonoBehavior
