// 0-9 are the pad slots of KOpController's button arrays; the rest are remapper cells.
public enum ButtonID { A, B, X, Y, LB, RB, LT, RT, LS, RS, Standard, Simple, Confirm, Default }
