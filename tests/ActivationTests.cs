/*
 * Drives the activation scene (scene 0) by typing into the serial and phone fields and calling
 * handlers, then reads the message text, the stroke colors and the Result label from the scene
 * objects left after Run returns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActivationTests : SceneTest
{
    const string WrongCode = "كود التفعيل غير صحيح.";

    [Fact]
    public void SignUpShowsTheServersRefusal()
    {
        // Both fields are filled and the serial starts with al, so the request reaches the server;
        // Result ends as "0", where the local refusals in the next test leave it empty.
        Run(0, "type Canvas/Serial al12345", "type Canvas/Phone 01001234567", "call Activate SignUp");
        Assert.Equal(WrongCode, Get<Text>("Canvas/SignMessage").text);
        Assert.Equal("255,0,0,255", Get<Image>("Canvas/SignMessage").color.ToString());
        Assert.Equal("255,90,21,255", Get<Image>("Canvas/PhoneStroke").color.ToString());
        Assert.Equal("255,90,21,255", Get<Image>("Canvas/SerialStroke").color.ToString());
        Assert.Equal("0", Get<Text>("Canvas/Result").text);
    }

    [Fact]
    public void EmptyFieldsAndASerialWithoutItsPrefixAreRefusedWithoutAskingTheServer()
    {
        // The first SignUp has no serial and gets the fill-in message captured by show; x9 lacks
        // the al prefix, so it fails locally and replaces that message.
        string printed = Run(0, "type Canvas/Phone 01001234567", "call Activate SignUp", "show Canvas/SignMessage",
            "type Canvas/Serial x9", "call Activate SignUp");
        Assert.Contains("برجاء ملىء بيانات تسجيل الدخول.", Shown(printed, "Canvas/SignMessage").Single());
        Assert.Equal(WrongCode, Get<Text>("Canvas/SignMessage").text);
        Assert.Equal("", Get<Text>("Canvas/Result").text);
    }

    [Fact]
    public void TheMessageHidesAndTheInfoPanelToggles()
    {
        string printed = Run(0, "call Activate SignUp", "call Activate SignMessageDisactivate", "show Canvas",
            "call Activate InfoMessage", "show Canvas/Info", "call Activate InfoMessage");
        Assert.Empty(Shown(printed, "Canvas/SignMessage"));
        Assert.Equal("204,204,204,255", Get<Image>("Canvas/SerialStroke").color.ToString());
        Assert.Equal("MessagePlay=True", Shown(printed, "Canvas/Info").Single());
        Assert.Null(GameObject.Find("Canvas/Info"));
    }
}
