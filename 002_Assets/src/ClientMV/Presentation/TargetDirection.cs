namespace ClientMV.Presentation
{
  /// <summary>
  /// TransformSelector 가 각도로 고르는 방향. 위(0도)에서 시계 방향으로 TransformSelector.UNIT_ANGLE 씩.
  /// 360도 가까이에서 반올림되면 한 바퀴 돈 위쪽(UpAround)이 된다.
  /// </summary>
  public enum TargetDirection
  {
    Up,
    UpRight,
    Right,
    DownRight,
    Down,
    DownLeft,
    Left,
    UpLeft,
    /// <summary>
    /// Index 8 times 45 degrees is 360, so this is Up again after a full turn.
    /// </summary>
    UpAround,
  }
}
