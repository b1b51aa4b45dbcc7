 /*
  * A plain click opens the privacy page in the browser; a click with a hidden modifier instead
  * flips a stored opt-out flag between 0 and 1.
  */
 using UnityEngine;
 using UnityEngine.UI;
 using DG.Tweening;
 using System.Security.AccessControl;
 using Rewired;

 public class PrivacyPolicyButton : MonoBehaviour
 {
     private Image _image;
     private Button _button;
 
     void Awake()
     {
         _image = GetComponent<Image>();
         _button = GetComponent<Button>();
     }

     public void Click()
     {
         // The modifier is more than two touches, player 0 holding Start, or left Shift held.
         if (Input.touchCount > 2 || ReInput.players.GetPlayer(0).GetButton("Start") || Input.GetKey(KeyCode.LeftShift))
         {

             if (PlayerPrefs.GetInt("FacebookOptOut", 0) == 0)
             {
                 _image.color = Color.white;
                 PlayerPrefs.SetInt("FacebookOptOut", 1);
             }
             else
             {
                 _image.color = Color.red;
                 PlayerPrefs.SetInt("FacebookOptOut", 0);
             }

             // White marks the flag set to 1 and red marks it cleared; either tint then fades out
             // over 0.5 seconds.
             _image.DOFade(0, 0.5f);
         }
         else
         {
             Application.OpenURL("http://studio.example/privacy/");
         }
     }
 }
