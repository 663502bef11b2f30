using System;
using UnityEngine;

public class HealthManagerModel : IManager
{
    public event System.Action OnHealthChanged;

    public static event System.Action FractureChangedEvent;
    public static event System.Action SickChangedEvent;

    private float _maxHealth;
    private float maxMaxHealth;
    private float _currentHealth;

    private bool isHuman;

    //sickness and fracture variables
    private bool _sick;
    private bool _fracture;
    private bool _isImmune;

    //StatsManager to communicate the death of a character
    private StatsManager statsManager;

    //Reference back to the funny monobehaviour of doom
    private HealthManagerView view;
    //Constructor

    public HealthManagerModel(StatsManager statsManager, float baseHealth, float maxHealth, bool isHuman){
        //Pass over
        this.statsManager = statsManager;

        //do your thing
        _maxHealth = baseHealth;
        _currentHealth = _maxHealth;
        maxMaxHealth = maxHealth;
        this.isHuman = isHuman;

        //Creates itself a silly little monobehaviour here
        GameObject temp = new GameObject();
        temp.name = "HealthManagerView";

        view = temp.AddComponent<HealthManagerView>();

        //Pass itself back over in all its glory
        view.SetModel(this);
    }

    public void Reset()
    {
        view.Reset();
    }


    //Getter and Setter
    //Status Checks
    public bool HasFracture
    {
        get { return _fracture; }
    }

    public void SetFracture(bool fracture)
    {
        //fracture will only be changed if the model is human
        if (isHuman)
        {
            _fracture = fracture;

            //Inform the View Mono in case this has to do visiual stuff
            if (FractureChangedEvent != null) FractureChangedEvent();
        }
      
    }



    public void SetSickness(bool sickness)
    {
        if (isHuman && !_isImmune)
        {
            if (sickness && sickness != _sick){
                _sick = sickness;
                view.StartSickness();
            }
            else{
                _sick = sickness;
            }

            if (SickChangedEvent != null) SickChangedEvent();
        }
    }

    public bool IsSick
    {
        get { return _sick; }
    }

    public void NowImmune()
    {
        _isImmune = true;
        _sick = false;

        //Beschreibung des Events ist dann Beendigung der Krankheit / bzw des möglichen impacts der krankheit
        if (SickChangedEvent != null) SickChangedEvent();
    }

    public bool IsImmune
    {
        get { return _isImmune; }
    }

    public float MaxHealth {
        get { return _maxHealth; }
    }

    public float CurrentHealth
    {
        get { return _currentHealth; }
        set
        {
            _currentHealth = Mathf.Clamp(value, 0, _maxHealth);

            if (OnHealthChanged != null)
                OnHealthChanged();

            CheckForDeath();
        }
    }


    //Max Health can just be set if it does not exceed Max maximum
    public void ChangeMaxHealth(float amount)
    {
        bool stateChanged = false; //If the current Health is currently at Max, it will stay that way.

        if (_maxHealth < maxMaxHealth)
        {
            stateChanged = true;
        }

       _maxHealth = Mathf.Min(maxMaxHealth, _maxHealth + amount);

        if (stateChanged)
        {
            ChangeCurrentHealth(amount);
        }
        else
        {
            _currentHealth = Mathf.Min(_currentHealth, _maxHealth);
            if (OnHealthChanged != null)
                OnHealthChanged();
        }
    }

    public void ChangeCurrentHealth(float amount)
    {
        if (_currentHealth <= 0.0f && amount >= 0.1f) statsManager.Resurrect(this);

        //Lol - unity's clamp function
        _currentHealth = Mathf.Clamp(_currentHealth + amount, 0, _maxHealth);

       if (OnHealthChanged != null)
          OnHealthChanged();

        CheckForDeath();
    }

    private void CheckForDeath()
    {
        if (_currentHealth <= 0.0f)
        {
            _currentHealth = 0.0f;

            statsManager.StartGameOver(this);
        }
    }

}
