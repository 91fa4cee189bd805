/*
 * Maps a fixed number of steps onto an integer range: the constructor divides the range into
 * StepCount equal slices (Unity), and each MoveStepForward or MoveSteps call advances a private
 * step counter and returns the resulting position, capped at Maximum.
 */
namespace Rallenor
{
   public class ProgressHelper
    {
       int currentStep;
       int maximum;
       int minimum;
       double unity;
       int raisedStep;

       public int CurrentStep
       {
           get => currentStep;
           set => currentStep = value;
       }

       public int NextStep
       {
           get
           {
               // The position comes from the step counter, not from CurrentStep, so setting
               // CurrentStep by hand does not shift later steps. With 0..100 and 3 steps, Unity is
               // 33.33 and successive positions are 33, 66, 100, then 100 again from the cap.
               int nextstep = Minimum + (int)((RaisedStep + 1) * Unity);
               if (nextstep > Maximum)
                   nextstep = Maximum;
               return nextstep;
           }
       }

       public int Maximum
       {
           get => maximum;
           set => maximum = value;
       }

       public int Minimum
       {
           get => minimum;
           set => minimum = value;
       }

       public double Unity
       {
           get => unity;
           set => unity = value;
       }

       int RaisedStep
       {
           get => raisedStep;
           set => raisedStep = value;
       }

       public ProgressHelper(int Minimum, int Maximum, int StepCount)
       {
           // StepCount 0 gives an infinite Unity, or NaN when Maximum equals Minimum, because the
           // division is done in double and does not throw.
           this.Unity = ((double)Maximum - (double)Minimum) / StepCount;
           this.Maximum = Maximum;
           this.Minimum = Minimum;
           this.RaisedStep = 0;
           this.CurrentStep = Minimum;
       }

       /// <summary>
       /// فرمان پیشروی برای ادامه عملیات
       /// </summary>
       public int MoveStepForward()
       {
           CurrentStep = NextStep;
           RaisedStep += 1;
           return CurrentStep;
       }
       /// <summary>
       /// Adds all but one of StepCount to the counter and lets MoveStepForward take the last; from
       /// the start of the 0..100, 3-step example, MoveSteps(2) returns 66.
       /// </summary>
       public int MoveSteps(int StepCount)
       {
           RaisedStep += (StepCount - 1);
           return MoveStepForward();
       }
    }
}
