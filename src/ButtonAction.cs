// (int) indexes ButtonRemapButton's labels: Shoot, Jump, Slide, Ultimate, Manuever, Pickup, None.
public enum ButtonAction { Attack, Jump, Dash, SpecialAttack, SpecialMove, Pickup, None }
