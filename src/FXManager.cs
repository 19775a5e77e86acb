using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays effect clips scaled by the saved "Volumen" preference, which this class only ever sets to
/// 0 or 1.
/// </summary>
public class FXManager : MonoBehaviour
{
    public AudioSource[] audioSources;
    int volume;

    IEnumerator RFadeout;
    IEnumerator RFadein;
    

    void Start(){
        
        // A missing key reads as 0, so sound starts muted until changeVolume runs.
        volume = PlayerPrefs.GetInt("Volumen");
        // Placeholder enumerators, so later reassignment never leaves them null; they are never
        // started here.
        RFadein = fadein(0f,0,0f);
        RFadeout = fadeout(0f,0);

        startVolume();
    }

    void startVolume(){

        for(int i = 0; i < audioSources.Length; i++){
            audioSources[i].volume = volume;
        }      
    }

    //Reproducir audio directamente, corta al actual
    public void playClip(int element){

        if(audioSources[element].isPlaying){
            audioSources[element].Stop();
        }

        audioSources[element].Play();
    }
        //Reproducir audio a una intensidad
    public void playClipAtThisVolume(int element, float volume){

        // The passed volume is multiplied by the 0/1 setting, so a muted setting always gives
        // silence.
        audioSources[element].volume = volume * this.volume;

        audioSources[element].Play();
    }


//ENCENDIDO DE VOLUMEN
    //Subir volumen de un audio de forma progresiva
    IEnumerator fadein(float seconds,int element, float target){

        // Steps of 0.1 until the target volume is reached; a muted target of 0 takes no step.
        while(audioSources[element].volume < target){

              yield return new WaitForSeconds(seconds/10);
              audioSources[element].volume += 0.1f;
              
        }

    }

    //Reproducir audio inicialmente en volumen 0 y subirlo de forma progresiva
    public void playClip(int element, float seconds){

        if(audioSources[element].isPlaying){
            audioSources[element].Stop();
        }
        
        audioSources[element].volume = 0;
        audioSources[element].Play();

        // The fade starts from 0 and rises to the volume setting.
        RFadein = fadein(seconds,element, volume);
        StartCoroutine(RFadein);

    }

    // Reproducir audio inicialmente en volumen 0 y subirlo de forma progresiva hasta un volumen x
    public void playClip(int element, float seconds, float volume){

        if(audioSources[element].isPlaying){
            audioSources[element].Stop();
        }
        
        audioSources[element].volume = 0;
        audioSources[element].Play();

        RFadein = fadein(seconds,element, volume * this.volume);
        StartCoroutine(RFadein);

    }

//APAGADO DE VOLUMEN
    //Parar sonido directamente
    public void stopClip(int element){

        audioSources[element].Stop();

    }

    //Bajar volumen del audio de forma progresiva
    IEnumerator fadeout(float seconds,int element){

        // Steps of 0.1 until the volume is exactly 0.
        while(audioSources[element].volume != 0){

              yield return new WaitForSeconds(seconds/10);
              audioSources[element].volume -= 0.1f;
              
        }

        audioSources[element].Stop();

    }

    //Detiene audio progresivamente disminuyendo su nivel de volumen
    public void stopClip(int element, float seconds){

        // When muted there is nothing to fade, so the clip is stopped at once.
        if(volume == 0){
            audioSources[element].Stop();
            return;
        }
        
        // Forces full volume before fading, so a quieter clip jumps up first.
        audioSources[element].volume = 1;

        RFadeout = fadeout(seconds, element);
        StartCoroutine(RFadeout);

    }

    public void stopThisClip(AudioSource audio){

        audio.Stop();
        
    }

    public void updateVolume(){

        volume = PlayerPrefs.GetInt("Volumen");

        for(int i = 0; i < audioSources.Length; i++){
            audioSources[i].volume = volume;
        } 
    }

    public void changeVolume(){

        // Toggles between 0 and 1; any other stored value becomes 1.
        if(volume == 1){
            volume = 0;
        }else{
            volume = 1;
        }

        PlayerPrefs.SetInt("Volumen",volume);

        updateVolume();

    }
    
    public void stopClipAndSave(int element, string PPName){

        // Keys are upper-cased, so "music" and "MUSIC" share one saved position.
        PlayerPrefs.SetFloat(PPName.ToUpper(), audioSources[element].time);
        audioSources[element].Stop();
        PlayerPrefs.Save();

    }

    public void playClipFromPrefs(int element, string PPName){

        audioSources[element].time = PlayerPrefs.GetFloat(PPName.ToUpper());
        audioSources[element].Play();

    }

    public void playClipFromPrefs(int element, string PPName, float seconds){

        // With no saved position, falls back to the fade-in overload from the start.
        if(!PlayerPrefs.HasKey(PPName.ToUpper())){

            playClip(element,seconds);
            return;

        }

        audioSources[element].time = PlayerPrefs.GetFloat(PPName.ToUpper());
        audioSources[element].Play();

    }

    //Reproducir audio directamente, corta al actual
    public void playThisClip(AudioSource audio){
        audio.volume = volume;
        audio.Play();
    }
        //Reproducir audio a una intensidad
    public void playThisClipAtThisVolume(AudioSource audio, float volume){

        if(audio.isPlaying){
            audio.Stop();
        }

        audio.volume = volume * this.volume;

        audio.Play();
    }

    public void playClipFromPoint(int element, float point){

        audioSources[element].volume = volume;
        audioSources[element].time = point;
        audioSources[element].Play();

    }

    public void playThisClipFromPoint(AudioSource audio, float point){

        audio.volume = volume;
        audio.time = point;
        audio.Play();

    }





}
