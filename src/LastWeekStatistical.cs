/*
 * Last week's figures kept in ProfileData: finished lessons, plus word and sentence totals.
 */
using System.Collections.Generic;

public class LastWeekStatistical
{
    public List<int> lessonFinished = new List<int>();
    public int totalWordLearned;
    public int totalSentenceLearned;
}
