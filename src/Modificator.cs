/*
 * Plain object describing a timed change to a number; Apply adds data to the input or multiplies
 * the input by data. While disabled, data returns the neutral value for its action, 0 for Add and
 * 1 for Multiply, so Apply leaves the input unchanged. Writes to lifeTime are also ignored while
 * disabled.
 */
using UnityEngine;

public class Modificator {
    public enum Type {
        Speed
    }

    public enum Action {
        Add,
        Multiply
    }


    public Modificator.Type type;
    public Action action;

    float _data;
    float _lifeTime;
    bool _enabled = true;


    public Modificator(Type type_, Action action_, float data_, float lifeTime_) {
        type = type_;
        action = action_;
        _data = data_;
        _lifeTime = lifeTime_;
    }

    public float lifeTime {
        get {
            return _lifeTime;
        }
        set {
            // Ignoring writes while disabled freezes the remaining lifetime at its last value.
            if (_enabled) {
                _lifeTime = value;
            }
        }
    }

    public float data {
        get {
            if (_enabled) {
                return _data;
            } else {
                if(action == Action.Add)
                    return 0;
                else
                    return 1;
            }
        }
        set {
            _data = value;
        }
    }

    public float Apply(float currentData) {
        if (action == Action.Add) {
            return currentData + data;
        }
        // Example: Multiply with data 1.5 turns 4 into 6.
        return currentData * data;
    }

    public bool enabled {
        get {
            return _enabled;
        }
        set {
            _enabled = value;
        }
    }

}
