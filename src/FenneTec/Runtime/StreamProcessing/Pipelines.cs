namespace FenneTec.Runtime.StreamProcessing
{
    using System.Collections.Generic;

    /// <summary>
    /// The shared list of every pipeline that RunPipelines runs.
    /// </summary>
    public class Pipelines : List<IPipeline>
    {
    }
}
