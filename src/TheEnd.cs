/*
 * Any 2D collision writes a closing quote into the object named Quote and sets Darkness.gameOver,
 * which starts the ending fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class TheEnd : MonoBehaviour {
    void OnCollisionEnter2D()
    {
        GameObject other = GameObject.Find("Quote");
        Text text = other.GetComponent<Text>();
        text.text = "\"If I have seen farther, it is by standing on the shoulders of giants\" \n -- Isaac Newton";
        Darkness.gameOver = true;

    }
}
