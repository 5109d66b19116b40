namespace Lorrenia.BizComponents
{
    /// <summary>
    /// Login reply from the server; how Parameter is read depends on Instruction.
    /// </summary>
    internal class LoginDTO
    {
        public EInstruction Instruction;

        /// <summary>
        /// 提示性参数内容：
        /// <para>Instruction == LoginFailed 时，为登录的账号；</para>
        /// <para>Instruction == LockedOut 时，为用逗号分隔开的 被锁定账号，锁定时长；</para>
        /// <para>Instruction == Welcome 时，为用户姓名；</para>
        /// <para>Instruction == ConfirmEmail 时，为用户注册的电子邮箱地址；</para>
        /// <para>Instruction == CompleteProfile 时，为追加字段的JSON数组的格式形式；</para>
        /// <para>Instruction == AuditTimeout 时，为连续超时的次数；</para>
        /// <para>Instruction == UsedOut 时，为用逗号分隔开的 登录用户的账号，访问模块名称；</para>
        /// </summary>
        public string Parameter;
    }

    /// <summary>
    /// Backed by a byte, and values are implicit from zero in declaration order, so inserting or
    /// reordering members changes the numbers of those that follow.
    /// </summary>
    internal enum EInstruction : byte
    {
        /// <summary>
        /// 登录失败
        /// </summary>
        LoginFailed,
        /// <summary>
        /// 账号被锁定
        /// </summary>
        LockedOut,
        /// <summary>
        /// 欢迎登录
        /// </summary>
        Welcome,
        /// <summary>
        /// 验证电子邮箱
        /// </summary>
        ConfirmEmail,
        /// <summary>
        /// 完善个人信息
        /// </summary>
        CompleteProfile,
        /// <summary>
        /// 审计超时
        /// </summary>
        AuditTimeout,
        /// <summary>
        /// 席位或授权达到上限 或 模块访问数量达到上限
        /// </summary>
        UsedOut,
        /// <summary>
        /// Last member, so it takes the value 7; adding members after it keeps the existing
        /// numbers.
        /// </summary>
        Supplement
    }
}
