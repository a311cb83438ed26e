/*
 * Types a localized string into a TextMesh a few characters per step. There is an optional wait
 * before typing and a hold after it. Content is loaded from the localization manager on language
 * change. The check method both advances the typing and decides when the module passes. A touch
 * release, subscribed at engine setup and removed at unlink, writes the rest at once and can cut
 * the hold short.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropWriteText : PropModule
{

    public TextMesh textMesh;

    public string id;

    public int lettersBySteps = 1;
    public float timeBetweenSteps = 0.1f;
    private string content;
    private List<char> splitedContent;

    public Vector2 waitBeforeAfter = new Vector2(1, 1);
    float stepTimer;
    Vector2 timerBeforeAfter;

    [PingLocalisationFolderButton()]
    [ChangeGUIPriority(100)]
    public bool btn_localisation;



    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // Both subscriptions are removed in unlink; they must stay paired to avoid callbacks after
        // teardown.
        InputTouchBridge.get().onRelease += GetRelease;
        LocalizationManager.manager.onLanguageChange += onLanguageChange;
    }

    void onLanguageChange(string newLang)
    {
        if (id == null)
        {
            Debug.LogError("no id for " + name,transform);
            return;
        }
        // While typing, the text restarts empty in the new language.
        if (isChecking())
        {
            content = LocalizationManager.getContent(id);
            splitedContent = new List<char>(content.ToCharArray());
            textMesh.text = string.Empty;
        }
        else if (isModuleDone())
        {
            // A fully shown text is swapped for the new language; a partial one only gets new
            // content for the next launch.
            if (textMesh.text == content)
            {
                content = LocalizationManager.getContent(id);
                splitedContent = new List<char>(content.ToCharArray());
                textMesh.text = content;
            }
            else
            {
                content = LocalizationManager.getContent(id);
            }
        }
        else
        {
            // Not running: only caches the content and clears the visible text.
            content = LocalizationManager.getContent(id);
            textMesh.text = string.Empty;
        }
    }

    protected override void launch()
    {
        base.launch();
        // Rebuilt from the cached content each launch, since typing consumes the list.
        splitedContent = new List<char>(content.ToCharArray());
        textMesh.text = string.Empty;
        // Copied so each launch restarts both the before-wait and the after-hold.
        timerBeforeAfter = waitBeforeAfter;
        fingerClicked = false;
    }

    bool fingerClicked;

    protected override bool check()
    {
        int currentLetterStep = lettersBySteps;
        if (fingerClicked)
        {
            // A release writes every remaining character this step, with no step delay.
            currentLetterStep = splitedContent.Count;
            stepTimer = 0;

            // Passes at once only when the after-hold has already started, so a release during the
            // hold skips the rest of it.
            if (timerBeforeAfter.y < waitBeforeAfter.y)
            {
                return true;
            }
        }
        // The release is consumed by one check.
        fingerClicked = false;


        if (splitedContent.Count == 0)
        {
            // The after-hold counts down only once all characters are written.
            timerBeforeAfter.y -= GameTime.deltaTime;
            return timerBeforeAfter.y <= 0;
        }

        if (timerBeforeAfter.x > 0)
        {
            timerBeforeAfter.x -= GameTime.deltaTime;
            return false;
        }


        // Subtracts the frame time, then tops up by timeBetweenSteps, keeping any overshoot as a
        // negative carry.
        if (stepTimer > 0)
        {
            stepTimer -= GameTime.deltaTime;
        }

        if (stepTimer > 0)
        {
            return false;
        }
        stepTimer += timeBetweenSteps;

        for (int i = 0; i < currentLetterStep; i++)
        {
            if (splitedContent.Count == 0)
            {
                break;
            }

            // A literal backslash followed by n in the content becomes a real line break. It does
            // not use up a letter of the step, because the next character is written in the same
            // iteration.
            if (splitedContent[0] == '\\' && splitedContent.Count >= 2 && splitedContent[1] == 'n')
            {
                textMesh.text += "\n";
                splitedContent.RemoveAt(0);
                splitedContent.RemoveAt(0);
                if (splitedContent.Count == 0)
                {
                    break;
                }
            }
            textMesh.text += splitedContent[0];
            splitedContent.RemoveAt(0);
        }

        if(stepTimer<0)
        {
            // Catches up when a frame outlasted a step: with step 0.1 and frame 0.25, the timer
            // goes 0.1, -0.15, -0.05, then 0.05, writing two steps.
            check();
        }
  
        return false;
    }

    public override void unlink()
    {
        base.unlink();
        LocalizationManager.manager.onLanguageChange -= onLanguageChange;
        // The input bridge may already be gone at teardown, so it is checked first.
        if (InputTouchBridge.get() != null)
            InputTouchBridge.get().onRelease -= GetRelease;
    }


    public override string getSummary()
    {
        return "Write some text in a textMesh";
    }

    public void GetRelease(InputTouchFinger finger)
    {
        fingerClicked = true;
    }
}
