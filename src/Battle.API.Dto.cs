/// <summary>
/// Small mutable data holders: generic pairs and triples whose values are set by the constructor
/// and stay writable through properties, and the mission record that MissionInfoConverter fills
/// from server JSON.
/// </summary>
public class PairValue<T1, T2>
{
    public PairValue(T1 value1, T2 value2)
    {
        this.Value1 = value1;
        this.Value2 = value2;
    }

    public T1 Value1 { get; set; }

    public T2 Value2 { get; set; }
}

public class PairValue<T1, T2, T3>
{
    public PairValue(T1 value1, T2 value2, T3 value3)
    {
        this.Value1 = value1;
        this.Value2 = value2;
        this.Value3 = value3;
    }
    
    public T1 Value1 { get; set; }
    
    public T2 Value2 { get; set; }
    
    public T3 Value3 { get; set; }
}

/// <summary>
/// Filled by MissionInfoConverter; enemySquad gets one entry per element of the "es" array.
/// </summary>
public class MissionInfo
{
    public int power;
    public string enemyName;
    public string enemyClanName;
    public int enemyLvl;
    public int enemyId;
    public int money;
    public int prodPoints;
    public int expPoints;
    public int zoneId;
    public Tanks.UserUnit[] enemySquad;
}
