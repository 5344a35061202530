/*
 * Holds the music, voice and effect volumes and the AVG speed. Initialization loads them from
 * LocalData, using 1 for each volume and AVGSpeedType.Common for the speed when nothing is saved.
 * Each setter writes its new value straight back to LocalData. SettingModel has no members.
 */
using UnityEngine;
public class SettingDataModel : BaseDataModel
{
    bool IsInit;
    public float MusicVolume { get; private set; }
    public float VoiceVolume { get; private set; }
    public float EffectVolume { get; private set; }
    public AVGSpeedType AVGSpeed{ get; private set; }

    public void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
        LocalData.SetFloat(LocalDataType.MusicVolume, MusicVolume);
    }

    public void SetVoiceVolume(float volume)
    {
        VoiceVolume = volume;
        LocalData.SetFloat(LocalDataType.VoiceVolume, VoiceVolume);
    }

    public void SetEffectVolume(float volume)
    {
        EffectVolume = volume;
        LocalData.SetFloat(LocalDataType.EffectVolume, EffectVolume);
    }

    public void SetAVGSpeed(AVGSpeedType avgSpeed)
    {
        AVGSpeed = avgSpeed;
        LocalData.SetInt(LocalDataType.AVGSpeed, (int)AVGSpeed);
    }

    internal override void Initialization()
    {
        base.Initialization();

        MusicVolume = LocalData.GetFloat(LocalDataType.MusicVolume, 1f);
        VoiceVolume= LocalData.GetFloat(LocalDataType.VoiceVolume, 1f);
        EffectVolume= LocalData.GetFloat(LocalDataType.EffectVolume, 1f);
        // The speed is saved as its int value, so the cast turns the saved number back into the
        // matching enum member.
        AVGSpeed = (AVGSpeedType)LocalData.GetInt(LocalDataType.AVGSpeed, (int)AVGSpeedType.Common);
        IsInit = true;
    }
}

public class SettingModel
{
   
}
