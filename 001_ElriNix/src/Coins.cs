/// <summary>
/// Pairs a coin count with a gold flag in a mutable value type, so each assignment or argument
/// passes an independent copy.
/// </summary>
public struct Coins {

    int amount;
    bool isGold;

    public Coins(int pAmount, bool pIsGold) {
        amount = pAmount;
        isGold = pIsGold;
    }
    public int Amount {
        get {
            return amount;
        }
        set {
            amount = value;
        }
    }
    public bool IsGold {
        get {
            return isGold;
        }
        set {
            isGold = value;
        }
    }
}
