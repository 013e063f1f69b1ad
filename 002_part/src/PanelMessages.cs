/*
 * Modal message box with either one button or two. Each ShowMessage variant sets the labels,
 * stores the callbacks, shows only the matching buttons, then activates and shows the panel. Each
 * button handler runs its stored callback, if there is one, and then hides the panel.
 */
using System;
using UnityEngine;

public class PanelMessages : PanelTransitions
{
    public UILabel labTitle;
    public UILabel labMessage;
    public UILabel labButton;
    public UILabel labButton1;
    public UILabel labButton2;
    public GameObject button;
    public GameObject button1;
    public GameObject button2;

    /// <summary>
    /// Callbacks stay set after use until the next ShowMessage call overwrites them.
    /// </summary>
    private Action onClick;
    private Action onClick1;
    private Action onClick2;

    void ShowMessage(string title,string message)
    {
        gameObject.SetActive(true);
        labTitle.text = title;
        labMessage.text = message;
        Show();
    }

    /// <summary>
    /// When onclick is null, OK just closes the box.
    /// </summary>
    public void ShowMessage1Button(string title,string message,string button,Action onclick = null)
    {
        labButton.text = button;
        onClick = onclick;
        this.button.SetActive(true);
        this.button1.SetActive(false);
        this.button2.SetActive(false);
        ShowMessage(title, message);
    }

    public void ShowMessage2Button(string title, string message, string button1,string button2, Action onclick1,Action onclick2)
    {
        labButton1.text = button1;
        labButton2.text = button2;
        onClick1 = onclick1;
        onClick2 = onclick2;
        button.SetActive(false);
        this.button1.SetActive(true);
        this.button2.SetActive(true);
        ShowMessage(title, message);
    }

    /// <summary>
    /// The callback runs before Hide.
    /// </summary>
    public void ButtonOK()
    {
        if (onClick != null)
        {
            onClick();
        }

        Hide();
    }

    public void Button1()
    {
        if (onClick1 != null)
        {
            onClick1();
        }
        Hide();
    }

    public void Button2()
    {
        if (onClick2 != null)
        {
            onClick2();
        }
        Hide();
    }



}
