#!/bin/bash
# Starts the service with a quiz problem, calls each job's web methods over HTTP and checks the answers.
cd "$(dirname "$0")/.."
trap 'kill $(cat run.pids)' EXIT
./start.sh tests/problems.sql || exit 1
passed=0 failed=0 p=13800000000
call() { m=$1; shift; curl -s -d "$@" http://127.0.0.1:8080/DataHelpService.asmx/$m | tr -d '\n'; }
ids() { call "$@" | grep -oE '<qid>[0-9]+' | cut -c6- | tr -d '\n'; }
check() { [[ $2 =~ $3 ]] && passed=$((passed+1)) || { failed=$((failed+1)); echo "FAILED $1: $2"; }; }

check register "$(call AddCustomer username=张三 -d email=z@s.cn -d phone=$p -d customername=公司)" '>1<'
check "phone exists" "$(call ExitsUserPhone userphone=$p)$(call ExitsUserPhone userphone=1)" '>1<.*>0<'
check "signed in" "$(call GetAllStateCustomer '' | grep -c '<Ht_mobile>')$(call ExitsUpdateUserPhone userphone=$p)$(call GetAllStateCustomer '')" "^0.*<Ht_name>张三</Ht_name>.*<Ht_mobile>$p<"

check post "$(call AddCustomerQuestion userphone=$p -d question=问题一)" '>1<'
call AddCustomerQuestion userphone=$p -d "question=it's" > /dev/null
call AddCustomerQuestion userphone=$p -d question=三 > /dev/null
check "read one" "$(call GetOneCustomerQuestion questionid=2)" "<qid>2</qid>.*<Qustion>it's</Qustion>"
check "read all" "$(call GetAllCustomerQuestion '')" '<Qustion>问题一</Qustion>.*<qid>3</qid>'
check "read unapproved" "$(ids GetCustomerQuestion iveryfiy=0)" '^123$'

check approve "$(call UpdateCustomerQuestion questionid=1,2)" '>2<'
check "approved leave unapproved" "$(ids GetCustomerQuestion iveryfiy=0)" '^3$'
check "approved listed" "$(ids GetCustomerQuestion iveryfiy=1)" '^12$'
check "stray characters in id list" "$(call UpdateCustomerQuestion "questionid= 3);x")" '>1<'

check clicks "$(call UpdateHotCustomerQuestion hotnum=9 -d questionid=2)" '>1<'
call UpdateHotCustomerQuestion hotnum=5 -d questionid=1 > /dev/null
check hot "$(ids GetHotCustomerQuestion '')" '^213$'
check newest "$(ids GetNewCustomerQuestion '')" '^321$'

check problem "$(call GetCustomerProblem cptype=1 -d cpid=1)" '<ProTitle>1\+1=\?</ProTitle> *<ProAnswerA>1<.*<ProAnswerD>4<.*<ProAnswer>B<'

g="userphone=$p -d cpType"
check play "$(call ExitsUserGame $g=1)$(call AddUserGame $g=1)$(call ExitsUserGame $g=1)$(call ExitsUserGame $g=2)" '>0<.*>1<.*>1<.*>0<'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
