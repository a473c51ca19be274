/// <summary>
/// Codes the roadmap compares as ints.
/// </summary>
public static class Define
{
    // How a lesson node is displayed; 0 is a plain lesson.
    public enum DisplayType
    {
        PART_RELEARN = 1,
        PART_LEARNING = 2
    }

    // What the parent gate was opened for.
    public enum ParentAction
    {
        OPEN_LOCKED_LESSON
    }

    // Lesson positions with a rule of their own; the trial lesson is the second one.
    public enum LessonIndex
    {
        LESSON_TRIAL = 1
    }
}
