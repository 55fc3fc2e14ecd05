/*
 * Drives a video control panel. Every update pushes the movie's current time to the time slider.
 * Fade-in sets the slider duration and shows the matching play or pause icon. Buttons play, pause,
 * rewind or seek the movie. All references are resolved in customStart, so it must run before the
 * other hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_PanelControlVideoControlCustomizer : lanroLia_iPanoControlCustomizer {

    lanroLia_UITimeSlider timeSlider;
    lanroLia_MovieManager movie;
    lanroLia_SceneManager pano;
    private lanroLia_PanelControl pc;
    public LANROLIA_VideoScrollbarMenu videoScrollBar;

    public Graphic play;
    public Graphic pause;
    private int numberOfScrollPoints = 17; //number of scroll points in VideoscrollBar off all videocontrol panels
    
    public override void customStart(lanroLia_PanelControl pc) {
        this.pc = pc;
        timeSlider = GetComponentInChildren<lanroLia_UITimeSlider>();
        pano = FindObjectOfType<lanroLia_SceneManager>();
        movie = pano.MovieComponent;
    }

    public override void customUpdate() {
        timeSlider.changeTimeValue(movie.GetTime());
    }

    public override void customFadeIn() {
        timeSlider.Duration = movie.GetDuration();

        if (movie.isPlaying())
            showPlayOrPauseButton(true);
        else
            showPlayOrPauseButton(false);
    }

    public override void customFadeInBeforePanelControl() {

    }

    public override void customFadeOut() {
        if (videoScrollBar != null && videoScrollBar.getScrollbarIsActive())
            videoScrollBar.fadeOut();
    }

    /// <summary>
    /// Places the panel 6 units below its base position.
    /// </summary>
    public override Vector3 customPositionAdjustment() {
        return Vector3.up * -6.0f;
    }

    /// <summary>
    /// Toggles according to the movie's actual state rather than a stored flag, then updates the
    /// icon to match.
    /// </summary>
    public void PlayOrPause() {
        if (movie.isPlaying()) {
            movie.Pause();
            showPlayOrPauseButton(false);
        }
        else {
            movie.Play();
            showPlayOrPauseButton(true);
        }
    }

    public void ResetMovie() {
        movie.BackToStart();

    }

    /// <summary>
    /// Splits the duration into equal steps; for a 170 s movie each point is 10 s, so index 3 seeks
    /// to 30 s.
    /// </summary>
    public void setMoviePosition(int index) {
        float trackPosition = movie.GetDuration() / numberOfScrollPoints;
        movie.SetTime(index * trackPosition);
    }

    /// <summary>
    /// Only one icon is shown at a time: the visible one gets alpha 0.7 and the other gets 0. The
    /// panel control then refreshes each graphic's alpha.
    /// </summary>
    public void showPlayOrPauseButton(bool isPlaying) {
        if (isPlaying) {
            Color c = play.color;
            c.a = 0.0f;
            play.color = c;

            c = pause.color;
            c.a = 0.7f;
            pause.color = c;
        }
        else {
            Color c = play.color;
            c.a = 0.7f;
            play.color = c;

            c = pause.color;
            c.a = 0.0f;
            pause.color = c;
        }
        pc.updateSingleAlphaValueGraphic(play);
        pc.updateSingleAlphaValueGraphic(pause);
    }

    public override bool allowFadeOut() {
        return true;
    }

    public override void customFadedIn() { }
}
