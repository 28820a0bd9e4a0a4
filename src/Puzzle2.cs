using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;

//Game logic for Puzzle2 game (actually Puzzle3 of Numpad)
public class Puzzle2 : MonoBehaviourPun
{

    //Beinhalten die Ziffern des Codekarte und Eingabe
    public TMP_Text cardCode;
    public TMP_Text inputCode;

    //Keypadknöpfe
    public GameObject btn1;         
    public GameObject btn2;  
    public GameObject btn3;
    public GameObject btn4;
    public GameObject btn5;
    public GameObject btn6;
    public GameObject btn7;
    public GameObject btn8;
    public GameObject btn9;

    //Braune Tür
    public GameObject doorTwo1;
    public GameObject doorTwo2;

    //Sekunden bis zum Reset des Codes
    private float codeResetTimeInSeconds = .5f;

    //Länge des Codes + code wird als Standard auf leer gestellt
    private int codeLength = 6;
    private string code = string.Empty;

    //Gibt an, ob der Code grade gerade resettet wird
    private bool isResetting = false;

    /// <summary>
    /// Each enable builds a new 6-digit code in place of any earlier one.
    /// </summary>
    void OnEnable()
    {
        //Erstellt Code
        code = string.Empty;

        //codeLength Schleifendurchgaenge
        for (int i = 0; i < codeLength; i ++){

            //Schreibt Zufallszahl zwischen Int(1) und Int(10) (ohne Ziffer 0) ins Code
            code += Random.Range (1, 10);
        }

        //Aendert Code auf der Karte
        cardCode.text = code;


        //Resettet den eingegebenen Code
        inputCode.text = string.Empty;

        Debug.Log(code);
    }

    /// <summary>
    /// Names other than btn1 to btn9 add nothing but still run the check below. Keys pressed while
    /// the message shows are ignored.
    /// </summary>
    public void ChangeInput(string name){

        //Ignoriert Tasten, solange die Meldung angezeigt wird
        if(isResetting){
            return;
        }

        //Bestimmt welche Taste gedrueckt und wird geandert wird in der Eingabe
        if(name == "btn1"){
            inputCode.text += 1;
        } else if(name == "btn2"){
            inputCode.text += 2;
        } else if(name == "btn3"){
            inputCode.text += 3;
        } else if(name == "btn4"){
            inputCode.text += 4;
        } else if(name == "btn5"){
            inputCode.text += 5;
        } else if(name == "btn6"){
            inputCode.text += 6;
        } else if(name == "btn7"){
            inputCode.text += 7;
        } else if(name == "btn8"){
            inputCode.text += 8;
        } else if(name == "btn9"){
            inputCode.text += 9;
        }

        //Prueft ob eingegebener Code = Karten-Code
        if (inputCode.text == code)
        {
            //Aendert Fenster
            inputCode.text = "Correct!";
            // Only a matching input opens the doors. The message shows for 0.5 s and is then
            // cleared.
            StartCoroutine(ResetCode());

            //Da dieses Script auf 4 gleichen Gameobjects im Maze ist, müssen die anderen aktiviert werden, wenn Eingabe richtig ist
            photonView.RPC("openDoorsTwo", RpcTarget.All);
            
        } else if (inputCode.text.Length == codeLength && inputCode.text != code)
        {
            //Aendert Fenster
            inputCode.text = "Incorrect";
            StartCoroutine(ResetCode());
        }
    }

    /// <summary>
    /// Clears the display after codeResetTimeInSeconds. ChangeInput ignores keys meanwhile.
    /// </summary>
    public IEnumerator ResetCode()
    {

        //Setzt isResettingCode auf true
        isResetting = true;


        //Verzoegerung, damit die Meldung sichtbar bleibt
        yield return new WaitForSeconds(codeResetTimeInSeconds);

        //Resettet codeInput und setzt isResettingCode auf false
        inputCode.text = string.Empty;
        isResetting = false;
    }

    //Entfernt Blockaden zur naechsten Aufgabe
    [PunRPC]
    private void openDoorsTwo(){
            doorTwo1.SetActive(false);
            doorTwo2.SetActive(false);

    }

}
