// (int) is the event number of Weapon.ChangeSpeedWhenAttacking.
public enum StatusToAffect { WhenStartingAttack, WhileAttacking, WhenAttackingEnds }
