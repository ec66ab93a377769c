/*
 * Shows a native alert with one to three buttons and reports which one was pressed. A Set method
 * stores the texts and resets answer to -1. Ask then opens the dialog and yields until
 * AlertBtnClicked, given the pressed button's label, writes its index. A Set method must run
 * before Ask, because Ask reads answers.Length.
 */
using UnityEngine;
using System.Collections;

public class Question : MonoBehaviour {
    public string title;
    public string text;
    public int answer;

    string[] answers;

    // Use this for initialization
    void Start () {

    }

    public void Set1Option(string title, string text, string a0)
    {
        Setup(title, text);

        answers = new string[1];
        answers[0] = a0;
    }

    public void Set2Options(string title, string text, string a0, string a1)
    {
        Setup(title, text);

        answers = new string[2];
        answers[0] = a0;
        answers[1] = a1;
    }

    public void Set3Options(string title, string text, string a0, string a1, string a2)
    {
        Setup(title, text);

        answers = new string[3];
        answers[0] = a0;
        answers[1] = a1;
        answers[2] = a2;
    }

    private void Setup(string title, string text)
    {
        this.title = title;
        this.text = text;
        answer = -1;
    }

    public IEnumerator Ask()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            // On other platforms no dialog opens and the last option is chosen at once, for
            // example 1 for a two-option question.
            answer = answers.Length - 1;
            yield break;
        }
        switch (answers.Length)
        {
            case 1:
                {
                    // name is this GameObject's name and is passed along with the dialog.
                    AlertDialog.OpenAlert1(title, text, answers[0], name);
                    break;
                }
            case 2:
                {
                    AlertDialog.OpenAlert2(title, text, answers[0], answers[1], name);
                    break;
                }
            case 3:
                {
                    AlertDialog.OpenAlert3(title, text, answers[0], answers[1], answers[2], name);
                    break;
                }
            default:
                {
                    // Only 1 to 3 options can be shown; any other count returns with answer still
                    // -1.
                    yield break;
                }
        }

        while (answer == -1)
        {
            yield return null;
        }
    }

    void AlertBtnClicked(string btn)
    {
        // Matching is by label text. With duplicate labels the first index wins, and an unmatched
        // label leaves answer at -1, so Ask keeps waiting.
        for(int i = 0; i < answers.Length; i++)
        {
            if(answers[i] == btn)
            {
                answer = i;
                return;
            }
        }
    }
}
